/*
 * Authenticates HTTP requests by passing the raw Authorization header to an injected
 * authentication service and wrapping the principal it returns in an authentication ticket.
 * HandleAuthenticateAsync skips endpoints marked as allowing anonymous access, then delegates to
 * the inner method. If the service returns a null principal, the inner method sets a 401 response
 * with a challenge header and fails.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using System.Security.Claims;
using System.Text.Encodings.Web;

namespace ProxyLicensingService.LicensingAPI.Authentication;

public class TalvoDorAuthenticationHandler : AuthenticationHandler<BasicAuthenticationOptions>
{
    private ITalvoDorAuthenticationService _authService;

    public TalvoDorAuthenticationHandler(
        IOptionsMonitor<BasicAuthenticationOptions> options,
        ILoggerFactory logger,
        UrlEncoder encoder,
        ITalvoDorAuthenticationService authService,
        IConfiguration conf)
        : base(options, logger, encoder)
    {
        _authService = authService;
    }

    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // do not authenticate against anonymous actions
        Endpoint? endpoint = Context.GetEndpoint();
        // Anonymous endpoints get NoResult rather than Fail, so the service is not called and no
        // 401 is written for them.
        if (endpoint?.Metadata?.GetMetadata<IAllowAnonymous>() is object)
        {
            return AuthenticateResult.NoResult();
        }
        return await HandleAuthenticateAsyncInner();
    }

    protected async Task<AuthenticateResult> HandleAuthenticateAsyncInner()
    {
        string authHeader = Request.Headers["Authorization"].ToString();
        // The service decides validity, and any non-null principal is accepted as returned, under
        // this handler's scheme name.
        var presServ = await _authService.AuthenticateAsync(authHeader);
        if (presServ is not null)
        {
            return AuthenticateResult.Success(new AuthenticationTicket(presServ, Scheme.Name));
        }

        Response.StatusCode = 401;
        Response.Headers.Append("WWW-Authenticate", "Talvodor");
        return AuthenticateResult.Fail("Invalid Authorization Header");
    }

#pragma warning disable CA1822 // Den CA1822-Hinweis ignorieren
    /// <summary>
    /// Builds a fixed principal with a debug systemId and a token claim, without reading the
    /// request or calling the service.
    /// </summary>
    protected Task<AuthenticateResult> HandleAuthenticateAsyncInnerDebugMode()
    {

        var systemId = "debug";
        var token = string.Empty;

        var claims = new[] {
            new Claim("systemId", systemId),
            new Claim("token", token)
        };
        var identity = new ClaimsIdentity(claims, "Basic");
        var claimsPrincipal = new ClaimsPrincipal(identity);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(claimsPrincipal, Scheme.Name)));

    }
#pragma warning restore CA1822
}

public class BasicAuthenticationOptions : AuthenticationSchemeOptions
{
}
