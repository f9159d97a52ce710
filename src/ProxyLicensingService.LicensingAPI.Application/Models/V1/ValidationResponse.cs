/*
 * Result of a license validation: product and feature data, license type, optional end date,
 * period, total, remaining and overconsumption counts, a token and the validity flag. Products is
 * null unless set.
 */
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using System;
using System.Collections.Generic;

namespace ProxyLicensingService.LicensingAPI.Application.Models.V1;

public class ValidationResponse
{
    public int? Features { get; set; }
    public string Product { get; set; }
    public List<LicenseProductData> Products { get; set; }
    public LicenseType LicenseType { get; set; }
    public DateOnly? EndDate { get; set; }
    public Period Period { get; set; }
    public int Total { get; set; }
    public int Remaining { get; set; }
    public int Overconsumption { get; set; }
    public string Token { get; set; }
    public bool IsValid { get; set; }
}
