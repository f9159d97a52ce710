/*
 * Declares authentication from an authorization header string, producing a ClaimsPrincipal.
 */
using System.Security.Claims;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface ITalvoDorAuthenticationService
{
    Task<ClaimsPrincipal> AuthenticateAsync(string authHeader);
}
