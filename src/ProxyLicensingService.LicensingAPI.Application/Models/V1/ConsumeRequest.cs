/*
 * Request body for a consume call: license id, consumption amount, product, and per-feature
 * amounts keyed by string, empty by default.
 */
using System.Collections.Generic;

namespace ProxyLicensingService.LicensingAPI.Application.Models.V1;

public class ConsumeRequest
{
    public int LicenseId { get; set; }
    public int Consumption { get; set; }
    public string Product { get; set; }
    public Dictionary<string, int> FeatureConsumptions { get; set; } = new();
}
