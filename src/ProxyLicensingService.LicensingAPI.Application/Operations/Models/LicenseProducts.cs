using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models;

/// <summary>
/// Models one product entry under a license, linked back to its license by id and by reference.
/// </summary>
public class LicenseProducts
{
    public int Id { get; set; }
    public string Product { get; set; }
    public int LicenseId { get; set; }
    public License License { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int? PagesIncludedTotal { get; set; }
    public int PagesConsumed { get; set; }
    public int CachedPagesConsumed { get; set; }
}
