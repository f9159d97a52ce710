/*
 * Requests removal of one license by key, and an empty or null key fails validation.
 */
using FluentValidation;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class RemoveLicenseRequest
{
    public string LicenseKey { get; set; }
}

public class RemoveLicenseRequestValidator : AbstractValidator<RemoveLicenseRequest>
{
    public RemoveLicenseRequestValidator()
    {
        RuleFor(x => x.LicenseKey)
            .Cascade(CascadeMode.Stop)
            .NotEmpty();
    }
}
