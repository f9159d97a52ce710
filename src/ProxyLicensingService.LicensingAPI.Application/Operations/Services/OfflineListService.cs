/*
 * Lists every offline registration with its license key, last sync time, borrow time and a sync
 * state based on how far the borrow time lies ahead of now. The license of each registration is
 * loaded with a separate repository call before its response entry is built.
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
public class OfflineListService : IListService
{
    private readonly ILicenseServiceRepository _licenseServiceRepository;
    private readonly ILogger<OfflineListService> _logger;

    public OfflineListService(ILicenseServiceRepository licenseServiceRepository, ILogger<OfflineListService> logger)
    {
        _licenseServiceRepository = licenseServiceRepository;
        _logger = logger;
    }

    public async Task<Result> ListAllLicensesAsync()
    {
        using var opScope = _logger.BeginScope("Operation: ListAllLicensesAsync");

        var res = new List<ListResponse>();

        foreach (var registration in await _licenseServiceRepository.GetAllOfflineRegistrationsAsync())
        {
            var license = await _licenseServiceRepository.GetLicenseAsync(registration.LicenseId);
            res.Add(CreateLicenseResponse(registration, license));
        }

        return ResultExtensions.CreateSuccessResult(res, HttpStatusCode.OK);
    }

    private ListResponse CreateLicenseResponse(OfflineRegistration registration, License license)
    {
        var listResponse = new ListResponse
        {
            LicenseKey = registration.LicenseKey,
            LastSyncTime = license.LastSyncTime
        };

        // The result is positive while the borrow time is in the future. Example: 10 days ahead
        // gives TotalDays of about 10, which is LateOnSync; 20 days ahead is OnTime; one hour past
        // is negative, which is Expired. Exactly 14 days still counts as LateOnSync.
        var timeSpan = registration.BorrowTime - DateTime.UtcNow;

        if (timeSpan.TotalDays < 0)
        {
            listResponse.SyncState = SyncState.Expired;
        }
        else if (timeSpan.TotalDays <= 14)
        {
            listResponse.SyncState = SyncState.LateOnSync;
        }
        else
        {
            listResponse.SyncState = SyncState.OnTime;
        }

        listResponse.BorrowTime = registration.BorrowTime;

        return listResponse;
    }
}
