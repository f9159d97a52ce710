/*
 * Requests an offline deactivation export and rejects an empty or null license key.
 */
using FluentValidation;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ExportDeactivationRequest
{
    public string LicenseKey { get; set; }
}

public class ExportDeactivationRequestValidator : AbstractValidator<ExportDeactivationRequest>
{
    public ExportDeactivationRequestValidator()
    {
        RuleFor(x => x.LicenseKey)
            .Cascade(CascadeMode.Stop)
            .NotEmpty();
    }
}
