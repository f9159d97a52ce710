/*
 * Reports one license's key, its last sync time, its borrow time and its sync state for a listing.
 */
using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class ListResponse
{
    public string LicenseKey { get; set; }
    public DateTime LastSyncTime { get; set; }
    public DateTime BorrowTime { get; set; }
    public SyncState SyncState { get; set; }
}
