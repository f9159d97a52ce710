/*
 * Marks an offline activation as adding a license or extending it.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public enum OfflineActivationAction
{
    /// <summary>
    /// The values start at 1, so a default value of 0 matches no member.
    /// </summary>
    Add = 1,
    Extend = 2
}
