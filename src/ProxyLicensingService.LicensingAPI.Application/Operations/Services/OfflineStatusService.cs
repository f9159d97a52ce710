/*
 * Builds the status for offline mode. It always reports no cloud connection with offline mode on,
 * and adds a warning for each offline registration that is not on time. GetWarningInfos loads each
 * registration's license, GetLicenseState classifies the registration by the days left until
 * BorrowTime, and only Expired and LateOnSync entries are kept.
 */
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services;
public class OfflineStatusService : IStatusService
{
    private readonly ILogger<OfflineStatusService> _logger;
    private readonly ILicenseServiceRepository _licenseServiceRepo;

    public OfflineStatusService(ILogger<OfflineStatusService> logger, ILicenseServiceRepository licenseServiceRepo)
    {
        _logger = logger;
        _licenseServiceRepo = licenseServiceRepo;
    }

    public async Task<Result> GetStatusAsync()
    {
        using var opScope = _logger.BeginScope("Operation: GetStatusAsync");

        var res = new StatusResponse
        {
            IsConnectedToCloudService = false,
            WarningInfos = await GetWarningInfos(),
            IsOfflineMode = true
        };

        _logger.LogInformation("Operation finished");
        return ResultExtensions.CreateSuccessResult(res, HttpStatusCode.OK);
    }

    private async Task<List<WarningInfo>> GetWarningInfos()
    {
        var warningInfos = new List<WarningInfo>();
        var registrations = await _licenseServiceRepo.GetOfflineRegistrationsAsync();

        foreach (var registration in registrations)
        {
            var license = await _licenseServiceRepo.GetLicenseAsync(registration.LicenseId);
            var licenseState = GetLicenseState(registration, license);
            // OnTime registrations are left out, so an empty warning list means every registration
            // has more than 14 days left before its BorrowTime.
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
    /// Fewer than zero days left until BorrowTime means Expired, 0 to 14 days inclusive means
    /// LateOnSync, and more than 14 means OnTime. Example: BorrowTime 14.5 days ahead is OnTime,
    /// while exactly 14 days ahead is LateOnSync.
    /// </summary>
    private SyncState GetLicenseState(OfflineRegistration offlineRegistration, License license)
    {
        var timeSpan = offlineRegistration.BorrowTime - DateTime.UtcNow;

        if (timeSpan.TotalDays < 0)
        {
            return SyncState.Expired;
        }

        if (timeSpan.TotalDays <= 14)
        {
            return SyncState.LateOnSync;
        }

        return SyncState.OnTime;
    }
}
