/*
 * Reports cloud connectivity, offline mode and per-license sync warnings. SyncState grades each
 * license as on time, late or expired.
 */
using System.Collections.Generic;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class StatusResponse
{
    public bool IsConnectedToCloudService { get; set; }
    /// <summary>
    /// This list is not initialised, so it is null unless it is set.
    /// </summary>
    public List<WarningInfo> WarningInfos { get; set; }
    public bool IsOfflineMode { get; set; }
}

public enum SyncState
{
    OnTime,
    LateOnSync,
    Expired
}

public class WarningInfo
{
    public string LicenseKey { get; set; }
    public SyncState SyncState { get; set; }
}
