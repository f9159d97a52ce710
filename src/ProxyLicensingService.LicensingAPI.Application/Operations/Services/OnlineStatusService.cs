/*
 * Builds the status report for online mode: whether the cloud licensing endpoint answers and which
 * registered licenses are behind on sync. GetStatusAsync first probes the endpoint, then walks
 * every registration, loads its license and classifies it by last sync time and borrow time. Only
 * licenses not on time become warnings. The report is always returned with 200 and always marks
 * offline mode as false.
 */
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services;
public class OnlineStatusService : IStatusService
{
    private readonly ILogger<OnlineStatusService> _logger;
    private readonly ILicenseServiceRepository _licenseServiceRepo;
    private readonly IHttpClientFactory _httpClientFactory;

    public OnlineStatusService(ILogger<OnlineStatusService> logger, ILicenseServiceRepository licenseServiceRepo, IHttpClientFactory httpClientFactory)
    {
        _logger = logger;
        _licenseServiceRepo = licenseServiceRepo;
        _httpClientFactory = httpClientFactory;
    }

    public async Task<Result> GetStatusAsync()
    {
        using var opScope = _logger.BeginScope("Operation: GetStatusAsync");

        var res = new StatusResponse
        {
            IsConnectedToCloudService = await IsConnectedToCloudServiceAsync(),
            WarningInfos = await GetWarningInfos(),
            IsOfflineMode = false
        };

        _logger.LogInformation("Operation finished");
        return ResultExtensions.CreateSuccessResult(res, HttpStatusCode.OK);
    }

    private async Task<bool> IsConnectedToCloudServiceAsync()
    {
        try
        {
            using var client = _httpClientFactory.CreateClient();
            // Any HTTP response, whatever its status code, counts as connected; only an exception,
            // including the 10-second timeout, yields false.
            client.Timeout = TimeSpan.FromSeconds(10);
            using var response = await client.GetAsync(Config.OnlineLicensingServiceURL);
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Licensing service not reachable");
            return false;
        }
    }

    private async Task<List<WarningInfo>> GetWarningInfos()
    {
        var warningInfos = new List<WarningInfo>();
        var registrations = await _licenseServiceRepo.GetLicenseRegistrationsAsync();

        foreach (var registration in registrations)
        {
            // One repository query per registration, awaited one after another.
            var license = await _licenseServiceRepo.GetLicenseAsync(registration.LicenseId);
            var licenseState = GetLicenseState(registration, license);
            if (licenseState != SyncState.OnTime)
            {
                warningInfos.Add(new WarningInfo
                {
                    LicenseKey = registration.LicenseKey,
                    SyncState = licenseState
                });
            }
        }

        return warningInfos;
    }

    /// <summary>
    /// A sync within the last 24 hours means on time regardless of borrow time. Otherwise a borrow
    /// time not yet passed gives LateOnSync: a last sync 30 hours ago with borrow time two days
    /// ahead is LateOnSync, and a borrow time one hour past is Expired.
    /// </summary>
    private SyncState GetLicenseState(LicenseRegistration licenseRegistration, License license)
    {
        if ((DateTime.UtcNow - license.LastSyncTime).TotalHours <= 24)
        {
            return SyncState.OnTime;
        }

        return (licenseRegistration.BorrowTime - DateTime.UtcNow).TotalDays >= 0 ? SyncState.LateOnSync : SyncState.Expired;
    }
}
