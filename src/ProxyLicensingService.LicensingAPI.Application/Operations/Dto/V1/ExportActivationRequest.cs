/*
 * Requests an offline activation export for a license key, optionally with a computer name, and
 * requires the key to be non-empty.
 */
using FluentValidation;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ExportActivationRequest
{
    public string LicenseKey { get; set; }
    public string ComputerName { get; set; }
}

public class ExportActivationRequestValidator : AbstractValidator<ExportActivationRequest>
{
    public ExportActivationRequestValidator()
    {
        RuleFor(x => x.LicenseKey)
            .Cascade(CascadeMode.Stop)
            .NotEmpty();
    }
}
