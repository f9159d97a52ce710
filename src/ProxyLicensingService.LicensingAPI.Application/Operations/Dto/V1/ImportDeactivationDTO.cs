/*
 * Identifies the license, the key, the time and the token for an imported offline deactivation.
 */
using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ImportDeactivationDTO
{
    public int LicenseId { get; set; }
    public string LicenseKey { get; set; }
    public DateTime TimeStamp { get; set; }
    public string TokenId { get; set; }
}
