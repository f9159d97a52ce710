/*
 * Declares access to the current request's user claims for license handling.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;

namespace ProxyLicensingService.LicensingAPI.Application.Shared;

public interface IHttpContextService
{
    UserClaimsForLicense GetUserClaims();
}
