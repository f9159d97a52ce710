/*
 * Reads the authenticated user's claims for the current request into a UserClaimsForLicense:
 * systemId, productVersion and token as strings, licenseId as an int and headerExpirationDate as a
 * UTC DateTime. It reads through IHttpContextAccessor, so it works only while a request is being
 * handled.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using System;
using System.Globalization;
using System.Linq;

namespace ProxyLicensingService.LicensingAPI.Services;

public class HttpContextService : IHttpContextService
{
  private readonly IHttpContextAccessor _httpContextAccessor;
  private readonly ILogger<HttpContextService> _logger;

  public HttpContextService(IHttpContextAccessor httpContextAccessor, ILogger<HttpContextService> logger)
  {
    _httpContextAccessor = httpContextAccessor;
    _logger = logger;
  }


  public UserClaimsForLicense GetUserClaims()
  {
    // First() throws InvalidOperationException when a claim is absent, so all five claims must be
    // on the user.
    var systemId = _httpContextAccessor.HttpContext.User.Claims.Where(x => x.Type == "systemId").First().Value;
    var productVersion = _httpContextAccessor.HttpContext.User.Claims.Where(x => x.Type == "productVersion").First().Value;
    var token = _httpContextAccessor.HttpContext.User.Claims.Where(x => x.Type == "token").First().Value;
    var licenseId = int.Parse(_httpContextAccessor.HttpContext.User.Claims.Where(x => x.Type == "licenseId").First().Value);
    // Invariant culture with AssumeUniversal and AdjustToUniversal gives Kind Utc, and a value
    // without an offset is read as UTC.
    var expirationDate = DateTime.Parse(_httpContextAccessor.HttpContext.User.Claims.Where(x => x.Type == "headerExpirationDate").First().Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

    return new ()
    {
      SystemId = systemId,
      Token = token,
      ProductVersion = productVersion,
      LicenseId = licenseId,
      HeaderExpirationDate = expirationDate
    };
  }
}
