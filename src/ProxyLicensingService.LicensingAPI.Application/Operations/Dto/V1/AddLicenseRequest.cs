/*
 * Carries a license key and computer name for adding a license, and validates that the key is
 * present before the request is handled.
 */
using FluentValidation;
using FluentValidation.Results;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class AddLicenseRequest
{
    public string LicenseKey { get; set; }
    public string ComputerName { get; set; }
}

public class AddLicenseRequestValidator : AbstractValidator<AddLicenseRequest>
{
    public AddLicenseRequestValidator()
    {
        // Cascade stop has no effect yet, because NotEmpty is the only rule on the key, and
        // ComputerName has no rule at all.
        RuleFor(x => x.LicenseKey)
            .Cascade(CascadeMode.Stop)
            .NotEmpty();
    }
}
