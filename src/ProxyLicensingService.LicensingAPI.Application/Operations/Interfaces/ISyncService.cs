/*
 * Declares full sync operations and a check of whether a sync should run, given a base time and
 * the current time.
 */
using System;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

public interface ISyncService
{
    Task<Result> SyncAllAsync();
    Task<bool> ShouldExecuteSyncCommandAsync(DateTime baseSyncTime, DateTime now);
    Task<Result> SyncAllSingleCallAsync();
}
