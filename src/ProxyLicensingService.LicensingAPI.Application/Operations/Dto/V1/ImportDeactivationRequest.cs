/*
 * Wraps the offline token for a deactivation import and requires it to be non-empty.
 */
using FluentValidation;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ImportDeactivationRequest
{
    public string OfflineToken { get; set; }
}

public class ImportDeactivationRequestValidator : AbstractValidator<ImportDeactivationRequest>
{
    public ImportDeactivationRequestValidator()
    {
        RuleFor(x => x.OfflineToken)
            .Cascade(CascadeMode.Stop)
            .NotEmpty();
    }
}
