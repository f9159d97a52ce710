/*
 * Lists every license registration with its key, last sync time, borrow time and a sync state. The
 * offline list uses only the borrow time, but here the state first depends on how recently the
 * license synced and only then on whether the borrow time has passed. Each registration's license
 * is fetched with its own call.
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
public class OnlineListService : IListService
{
    private readonly ILicenseServiceRepository _licenseServiceRepository;
    private readonly ILogger<OnlineListService> _logger;

    public OnlineListService(ILicenseServiceRepository licenseServiceRepository, ILogger<OnlineListService> logger)
    {
        _licenseServiceRepository = licenseServiceRepository;
        _logger = logger;
    }

    public async Task<Result> ListAllLicensesAsync()
    {
        using var opScope = _logger.BeginScope("Operation: ListAllLicensesAsync");

        var res = new List<ListResponse>();

        foreach (var licenseRegistration in await _licenseServiceRepository.GetAllLicenseRegistrationsAsync())
        {
            var license = await _licenseServiceRepository.GetLicenseAsync(licenseRegistration.LicenseId);
            res.Add(CreateLicenseResponse(licenseRegistration, license));
        }

        return ResultExtensions.CreateSuccessResult(res, HttpStatusCode.OK);
    }

    private ListResponse CreateLicenseResponse(LicenseRegistration licenseRegistration, License license)
    {
        var listResponse = new ListResponse
        {
            LicenseKey = licenseRegistration.LicenseKey,
            LastSyncTime = license.LastSyncTime
        };

        var timeSpan = licenseRegistration.BorrowTime - DateTime.UtcNow;
        // A sync within the last 24 hours counts as OnTime whatever the borrow time. Otherwise a
        // borrow time not yet passed gives LateOnSync and a passed one gives Expired. Example: a
        // last sync 30 hours ago with BorrowTime 3 days ahead gives LateOnSync; the same sync with
        // BorrowTime one hour past gives Expired.
        var syncDifference = DateTime.UtcNow - license.LastSyncTime;

        if (syncDifference.TotalHours <= 24)
        {
            listResponse.SyncState = SyncState.OnTime;
        }
        else
        {
            if (timeSpan.TotalDays >= 0)
            {
                listResponse.SyncState = SyncState.LateOnSync;
            }
            else
            {
                listResponse.SyncState = SyncState.Expired;
            }
        }

        listResponse.BorrowTime = licenseRegistration.BorrowTime;

        return listResponse;
    }
}
