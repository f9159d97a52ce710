/*
 * Holds the license-related values taken from a request's user claims.
 */
using System.Security.Claims;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Utils;

public class UserClaimsForLicense
{
    /// <summary>
    /// This flag records whether a license was found, so the remaining fields may be unset when it
    /// is false.
    /// </summary>
    public bool FoundLicense { get; set; }
    public string SystemId { get; set; }
    public int LicenseId { get; set; }
    public string ConlicenseEmail { get; set; }
    public string ConlicensePassword { get; set; }
    /// <summary>
    /// This is kept separate from LicenseId, so the two ids may differ.
    /// </summary>
    public int EffectiveLicenseIdForProxy { get; set; }
    public string Token { get; set; }
    public string ProductVersion { get; set; }
    public DateTime HeaderExpirationDate { get; set; }
}
