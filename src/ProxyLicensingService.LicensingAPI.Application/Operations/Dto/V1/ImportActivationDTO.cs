/*
 * Describes the payload read back when an offline activation is imported, including the license
 * snapshot and borrow duration.
 */
using System.Collections.Generic;
using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ImportActivationDTO
{
    public string LicenseKey { get; set; }
    public DateTime TimeStamp { get; set; }
    public OfflineActivationAction Action { get; set; }
    public LicenseDTO License { get; set; }
    public int CachedPagesConsumed { get; set; }
    /// <summary>
    /// Unlike the export DTOs, this list has no initialiser, so it is null unless it is set.
    /// </summary>
    public List<ProductConsumptionData> ProductConsumptionList { get; set; }
    public int YearStartingConsumption { get; set; }
    /// <summary>
    /// BorrowTime is a duration here, while registrations store BorrowTime as a point in time.
    /// </summary>
    public TimeSpan BorrowTime { get; set; }
    public string TokenId { get; set; }
}
