/*
 * Wraps the offline token for import and requires it to be non-empty.
 */
using FluentValidation;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ImportActivationRequest
{
    public string OfflineToken { get; set; }
}

public class ImportActivationRequestValidator : AbstractValidator<ImportActivationRequest>
{
    public ImportActivationRequestValidator()
    {
        RuleFor(x => x.OfflineToken)
            .Cascade(CascadeMode.Stop)
            .NotEmpty();
    }
}
