/*
 * Validates a consumption request by requiring both the license id and the consumption amount to
 * be strictly positive.
 */
using FluentValidation;
using ProxyLicensingService.LicensingAPI.Application.Models.V1;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ConsumeRequestValidator : AbstractValidator<ConsumeRequest>
{
    public ConsumeRequestValidator()
    {
        // Errors are reported under the camel-case name licenseId, so a request with id 0 fails
        // with the custom message under that key.
        RuleFor(x => x.LicenseId)
            .Cascade(CascadeMode.Stop)
            .Must(c => c > 0).WithMessage("License id must be greater than 0.")
            .OverridePropertyName("licenseId");

        // Consumption of 0 or a negative value is rejected, and one unit passes.
        RuleFor(x => x.Consumption)
            .Cascade(CascadeMode.Stop)
            .Must(c => c > 0).WithMessage("Consumption must be greater than 0.")
            .OverridePropertyName("consumption");
    }
}
