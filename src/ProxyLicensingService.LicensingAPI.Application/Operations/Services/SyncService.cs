/*
 * Pushes the page consumption cached for each stored license to the remote licensing service and
 * writes the license state it returns back into the local store. SyncAllAsync makes one call per
 * license using that license's registered system id, while SyncAllSingleCallAsync batches every
 * license into one call using the system id from ISystemIdProvider. Each call carries a random
 * token of length 20 that the response must echo, or the whole operation stops with a 500 result.
 * An accepted response goes through ApplySyncAsync, which retries a guarded update and then forces
 * one, and then through UpdateRegistrationAsync, which sets the local borrow deadline. A failure
 * for one license sets IsSuccessful to false but the result is still 200.
 */
using Microsoft.Extensions.Logging;
using TalvoDor.Client;
using TalvoDor.Client.Autogeneration;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SyncResponse = TalvoDor.Client.Autogeneration.SyncResponse;
using ProductConsumptionData = TalvoDor.Client.Autogeneration.ProductConsumptionData;
using FeatureConsumptionData = TalvoDor.Client.Autogeneration.FeatureConsumptionData;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class SyncService(
        ILogger<SyncService> logger,
        ILicenseServiceRepository licenseServiceRepo,
        ILicenseAPIClientFactory licenseAPIClientFactory,
        ITokenService tokenService,
        ISystemIdProvider systemIdProvider
        ) : ISyncService
    {

        private readonly ILogger<SyncService> _logger = logger;
        private readonly ILicenseServiceRepository _licenseServiceRepo = licenseServiceRepo;
        private readonly ILicenseAPIClientFactory _licenseAPIClientFactory = licenseAPIClientFactory;
        private readonly ITokenService _tokenService = tokenService;
        private readonly ISystemIdProvider _systemIdProvider = systemIdProvider;
        /// <summary>
        /// Set to true, which makes ShouldExecuteSyncCommandAsync return true on every call before
        /// any repository lookup.
        /// </summary>
        private readonly bool _syncEveryHour = true;

        /// <summary>
        /// When the flag is off, it syncs if the oldest borrow time lies within 24 hours of now on
        /// either side, or if now falls in the same clock hour as baseSyncTime; with no borrow time
        /// at all it returns false. Example: oldest borrow at 10:00 and now at 20:00 the next day
        /// gives 34 hours, so it syncs only if baseSyncTime's hour is 20.
        /// </summary>
        public async Task<bool> ShouldExecuteSyncCommandAsync(DateTime baseSyncTime, DateTime now)
        {
            if (_syncEveryHour) { return true; }

            DateTime? oldestBorrowTime = await _licenseServiceRepo.GetOldestBorrowTimeAsync();
            if (!oldestBorrowTime.HasValue) { return false; }

            TimeSpan timeSinceStart = now - oldestBorrowTime.Value;

            // Both bounds are exclusive, so exactly 24 hours either way falls outside the window.
            if (timeSinceStart.TotalHours > -24 && timeSinceStart.TotalHours < 24) { return true; }

            if (now.Hour == baseSyncTime.Hour) { return true; }

            return false;
        }

        /// <summary>
        /// Syncs licenses one request at a time, so one failing license does not stop the rest,
        /// except on a token mismatch.
        /// </summary>
        public async Task<Result> SyncAllAsync()
        {
            using (_logger.BeginScope("Operation: SyncAllAsync"))
            {
                List<License> licenseList = await _licenseServiceRepo.GetLicensesWithFeatureConsumptionsAsync();
                // With no licenses the server is not contacted and the result reports success.
                if (licenseList.Count == 0) { return ResultExtensions.CreateSuccessResult(new Dto.V1.SyncResponse { IsSuccessful = true }, HttpStatusCode.OK); }

                bool isSuccessful = true;
                // One timestamp taken before the loop becomes LastSyncTime for every license in
                // this run.
                DateTime updateTime = DateTime.UtcNow;

                foreach (License license in licenseList)
                {
                    using (_logger.BeginScope($"LicenseID: {license.Id}"))
                    {
                        try
                        {
                            // A missing registration makes this dereference throw, which the catch
                            // below turns into a failure for this license only.
                            string systemId = (await _licenseServiceRepo.GetLicenseRegistrationAsync(license.Id)).SystemId;
                            // Reports the license's cached pages plus the per-feature and
                            // per-product counters as they stand right now.
                            SyncRequest syncRequest = new()
                            {
                                Consumption = license.CachedPagesConsumed,
                                FeatureConsumptionList = license.FeatureConsumptions.Select(fc => new FeatureConsumptionData
                                {
                                    Feature = fc.Feature,
                                    Consumption = fc.PagesConsumed
                                }).ToList(),
                                ProductConsumptionList = license.Products.Select(p => new ProductConsumptionData
                                {
                                    Product = p.Product,
                                    Consumption = p.CachedPagesConsumed
                                }).ToList()
                            };
                            // A fresh token per license is handed to the client, and the server
                            // must send the same value back.
                            string token = _tokenService.CreateRandomToken(20);
                            SyncResponse syncResponse = await _licenseAPIClientFactory
                                .CreateLicensingServiceClient(systemId, token, license.Id)
                                .SyncAsync(license.Id, syncRequest);
                            // A mismatch returns at once, so later licenses are skipped, while
                            // licenses already applied earlier in the loop keep their updates.
                            if (syncResponse.Token != token) { _logger.LogError("Unverified server response for client SyncAsync"); return ResultExtensions.CreateErrorResult("Internal Server Error", HttpStatusCode.InternalServerError, null, null); }

                            // A Remove action deletes the license together with its registrations
                            // and skips the apply steps.
                            if (syncResponse.Action == SyncResponseAction.Remove)
                            {
                                await RemoveLicenseAsync(license.Id);
                                _logger.LogError("Error removing license");
                                continue;
                            }

                            // Apply runs before the registration update, so if TimeSpan.Parse
                            // throws on BorrowTime the license data is already written but the
                            // borrow deadline is not moved.
                            await ApplySyncAsync(license.Id, syncResponse, updateTime, syncRequest.ProductConsumptionList);
                            await UpdateRegistrationAsync(license.Id, TimeSpan.Parse(syncResponse.BorrowTime));
                        }
                        catch (Exception e)
                        {
                            // The loop goes on with the next license; only the final flag records
                            // the failure.
                            isSuccessful = false;
                            _logger.LogError(e, "Error while syncing license");
                        }
                    }
                }

                _logger.LogInformation("Operation finished");
                return ResultExtensions.CreateSuccessResult(new Dto.V1.SyncResponse { IsSuccessful = isSuccessful }, HttpStatusCode.OK);
            }
        }

        /// <summary>
        /// Sends every license in one request and then applies each entry of the batched response
        /// separately.
        /// </summary>
        public async Task<Result> SyncAllSingleCallAsync()
        {
            using (_logger.BeginScope("Operation: SyncAllSingleCallAsync"))
            {
                List<License> licenseList = await _licenseServiceRepo.GetLicensesWithFeatureConsumptionsAsync();
                if (licenseList.Count == 0) { return ResultExtensions.CreateSuccessResult(new Dto.V1.SyncResponse { IsSuccessful = true }, HttpStatusCode.OK); }

                bool isSuccessful = true;
                DateTime updateTime = DateTime.UtcNow;

                SyncAllRequest syncAllRequest = new()
                {
                    LicenseConsumptionList = []
                };
                foreach (License license in licenseList)
                {
                    // Same content as the per-license request, plus LicenseId so the response
                    // entries can be matched back to what was reported.
                    SyncAllLicenseData syncRequestData = new()
                    {
                        Consumption = license.CachedPagesConsumed,
                        LicenseId = license.Id,
                        FeatureConsumptionList = license.FeatureConsumptions.Select(fc => new FeatureConsumptionData
                        {
                            Feature = fc.Feature,
                            Consumption = fc.PagesConsumed
                        }).ToList(),
                        ProductConsumptionList = license.Products.Select(p => new ProductConsumptionData
                        {
                            Product = p.Product,
                            Consumption = p.CachedPagesConsumed
                        }).ToList()
                    };
                    syncAllRequest.LicenseConsumptionList.Add(syncRequestData);
                }

                // A single system id and a single token cover the whole batch.
                string systemId = await _systemIdProvider.GetSystemIdAsync();
                string token = _tokenService.CreateRandomToken(20);

                SyncAllResponse? syncAllResponse = null;
                try
                {
                    syncAllResponse = await _licenseAPIClientFactory
                        .CreateLicensingServiceClient(systemId, token, -100)
                        .SyncAllAsync(syncAllRequest);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error while syncing license - Licensing Service API call");
                    // If the call itself fails, nothing is applied and the result is still 200,
                    // with IsSuccessful false.
                    return ResultExtensions.CreateSuccessResult(new Dto.V1.SyncResponse { IsSuccessful = false }, HttpStatusCode.OK);
                }

                foreach (var syncResponse in syncAllResponse!.SyncResponseList)
                {
                    using (_logger.BeginScope($"LicenseID: {syncResponse?.SyncResponse?.License?.Id}"))
                    {
                        try
                        {
                            // Entries the server flags as errors leave the local license untouched
                            // and only clear the success flag.
                            if (syncResponse.IsError) { isSuccessful = false; continue; }
                            // Every entry must echo the one shared token; the first mismatch ends
                            // the operation with a 500, leaving the entries already applied in
                            // place.
                            if (syncResponse.SyncResponse.Token != token) { _logger.LogError("Unverified server response for client"); return ResultExtensions.CreateErrorResult("Internal Server Error", HttpStatusCode.InternalServerError, null, null); }
                            // Looks up the product list this run reported for the same license id;
                            // with no match it stays null, which ApplySyncAsync accepts.
                            var reportedPages = syncAllRequest.LicenseConsumptionList.FirstOrDefault(x => x.LicenseId == syncResponse.SyncResponse.License.Id)?.ProductConsumptionList;

                            await ApplySyncAsync(syncResponse.SyncResponse.License.Id, syncResponse.SyncResponse, updateTime, reportedPages);
                            await UpdateRegistrationAsync(syncResponse.SyncResponse.License.Id, TimeSpan.Parse(syncResponse.SyncResponse.BorrowTime));
                        }
                        catch (Exception e)
                        {
                            // Log the error and continue with the next license
                            isSuccessful = false;
                            _logger.LogError(e, "Error while syncing license");
                        }
                    }
                }

                _logger.LogInformation("Operation finished");
                return ResultExtensions.CreateSuccessResult(new Dto.V1.SyncResponse { IsSuccessful = isSuccessful }, HttpStatusCode.OK);
            }
        }

        private async Task RemoveLicenseAsync(int licenseId)
        {
            await _licenseServiceRepo.RemoveLicenseWithRegistrationsAsync(licenseId);
        }

        /// <summary>
        /// Tries UpdateConsumptionAsync up to Config.TransactionMaxRetryCount times, taking a null
        /// result as not applied and waiting i times Config.TransactionRetryInterval ms between
        /// tries (with 100 that is 100, 200, 300 ms). If no try succeeds it checks that the license
        /// exists and writes the same changes through UpdateLicenseAsync.
        /// </summary>
        private async Task ApplySyncAsync(int licenseId, SyncResponse response, DateTime updateTime, IEnumerable<ProductConsumptionData>? reported)
        {
            // Converts the client's product data into the DTO type that UpdateLicense and
            // LicenseUtils.SettleProductPages take; a null input stays null.
            List<Dto.V1.ProductConsumptionData>? reportedPages = reported?.Select(x => new Dto.V1.ProductConsumptionData { Product = x.Product, Consumption = x.Consumption }).ToList();

            for (int i = 1; i <= Config.TransactionMaxRetryCount; i++)
            {
                License? result = await _licenseServiceRepo.UpdateConsumptionAsync(licenseId, license =>
                {
                    UpdateLicense(license, response, updateTime, reportedPages);
                    return true;
                });

                if (result != null) { return; }

                await Task.Delay(TimeSpan.FromMilliseconds(i * Config.TransactionRetryInterval));
            }

            // no limits - just update regardless of consumption changes
            License? finalResult = await _licenseServiceRepo.GetLicenseAsync(licenseId);
            // This exception reaches the caller's per-license catch and marks the run as not fully
            // successful.
            if (finalResult == null) { throw new InvalidOperationException("License not found"); }

            await _licenseServiceRepo.UpdateLicenseAsync(licenseId, license => UpdateLicense(license, response, updateTime, reportedPages));
        }

        /// <summary>
        /// Copies the server's license fields onto the local entity and settles the local page
        /// counters against what the server acknowledged.
        /// </summary>
        private static void UpdateLicense(License license, SyncResponse response, DateTime updateTime, List<Dto.V1.ProductConsumptionData>? reportedPages)
        {
            // Subtracts the pages the server acknowledged from the local cache, floored at zero.
            // Example: 100 cached when the request was built, 120 cached now, server acknowledges
            // 100, so 20 stay cached for the next sync.
            int newCachedPages = Math.Max(license.CachedPagesConsumed - response.Consumption, 0);

            // update license values
            license.CachedPagesConsumed = newCachedPages;
            // The local total is the server's total plus the pages still waiting to be reported.
            license.PagesConsumed = response.License.PagesConsumed + newCachedPages;
            license.ActivatedFeatures = response.License.ActivatedFeatures;
            license.ExpirationDate = response.License.ExpirationDate;
            license.IsActive = response.License.IsActive;
            license.LastSyncTime = updateTime;
            license.LicenseType = response.License.LicenseType;
            license.PagesIncludedTotal = response.License.PagesIncludedTotal;
            license.Period = response.License.Period;
            license.ProductName = response.License.ProductName;
            // ArticleCode goes through its string form into LicenseUtils.ParseArticleCode.
            license.ArticleCode = LicenseUtils.ParseArticleCode(response.License.ArticleCode.ToString());
            license.IsBlocking = response.License.IsBlocking;
            license.OverUsageLimit = response.License.OverUsageLimit;

            // reset feature consumptions
            foreach (FeatureConsumption feature in license.FeatureConsumptions)
            {
                // Feature counters are zeroed on every apply, unlike CachedPagesConsumed, which
                // keeps pages the server did not acknowledge.
                feature.PagesConsumed = 0;
            }

            // get new products
            List<LicenseProductData> newProducts = LicenseProductData.From(response.License.Products);

            // apply new products (incr new, mod existing, del removed)
            LicenseUtils.MergeProducts(license, newProducts);

            // resolve pages consumption - restore missing on new ones
            LicenseUtils.SettleProductPages(license, newProducts, reportedPages);
        }

        /// <summary>
        /// Sets the registration's borrow deadline to the current UTC time plus the borrow time the
        /// server returned; a missing registration throws.
        /// </summary>
        private async Task UpdateRegistrationAsync(int licenseId, TimeSpan borrowTime)
        {
            LicenseRegistration? licenseRegistration = await _licenseServiceRepo.GetLicenseRegistrationAsync(licenseId);
            if (licenseRegistration == null) { throw new InvalidOperationException("Registration not found"); }

            await _licenseServiceRepo.UpdateLicenseRegistrationAsync(licenseId, (registration) =>
            {
                // UtcNow is read when the repository runs this callback, so the deadline counts
                // from the write, not from the server's response.
                registration.BorrowTime = DateTime.UtcNow.Add(borrowTime);
            });
        }
    }
}
