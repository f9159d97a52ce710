/*
 * Answers a validation request for one license from local data only, with no call to the remote
 * service. Validate runs its checks in a fixed order: caller claim, positive id, local
 * registration, stored license, validity, usage limit and borrow deadline. The first check that
 * fails decides the error returned. That is a 401 for a claim mismatch and a 400 with a specific
 * ApiErrorCodes value otherwise. When every check passes, CreateValidationResponse builds the
 * payload from the stored license and echoes the caller's token.
 */
using LicensingService.Shared.Utils.Dto;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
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

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class ValidationService(
        ILogger<ValidationService> logger,
        ILicenseServiceRepository licensingServiceRepo,
        IRegistrationFetchService registrationFetchService,
        IHttpContextService httpContextService
        ) : IValidationService
    {
        private readonly ILogger<ValidationService> _logger = logger;
        private readonly ILicenseServiceRepository _licenseServiceRepo = licensingServiceRepo;
        private readonly IHttpContextService _httpContextService = httpContextService;
        private readonly IRegistrationFetchService _registrationFetchService = registrationFetchService;

        /// <summary>
        /// Returns a Result wrapping either an error or a ValidationResponse with status 200.
        /// </summary>
        public async Task<Result> Validate(int licenseId)
        {

            using (_logger.BeginScope("Operation: Validate"))
            {
                // The scope labelled TraceID carries the license id.
                using (_logger.BeginScope($"TraceID: {licenseId}"))
                {
                    // Get claims from token 
                    UserClaimsForLicense userClaims = _httpContextService.GetUserClaims();

                    // The claim check runs before the range check, so a non-positive id that
                    // differs from the claimed one gets 401 rather than 400.
                    if (licenseId != userClaims.LicenseId)
                    {
                        _logger.LogWarning("Access denied: User is not authorized to access this resource");
                        return ResultExtensions.CreateErrorResult("Access denied", HttpStatusCode.Unauthorized, "User is not authorized to access this resource");
                    }

                    // Sanity check
                    if (licenseId <= 0)
                    {
                        _logger.LogWarning("Validation failed because licenseId has bad value");
                        return ResultExtensions.CreateErrorResult("licenseId needs to be larger then 0", HttpStatusCode.BadRequest);
                    }

                    // Get local registration
                    DateTime? borrowTime = await _registrationFetchService.GetRegistrationBorrowTimeAsync(licenseId);
                    if (borrowTime == null)
                    {
                        _logger.LogWarning("Validate failed because license was not added to this system");
                        return ResultExtensions.CreateErrorResult(
                            "License not added",
                            HttpStatusCode.BadRequest,
                            "License was not added to this system",
                            ApiErrorCodes.LicenseNotFound);
                    }

                    // Get license
                    License? license = await _licenseServiceRepo.GetLicenseAsync(licenseId);
                    if (license == null)
                    {
                        _logger.LogWarning("Validate failed because license not found");
                        return ResultExtensions.CreateErrorResult(
                            "License not found",
                            HttpStatusCode.BadRequest,
                            "License not found",
                            ApiErrorCodes.LicenseNotFound);
                    }

                    // Check validity
                    if (!LicenseUtils.IsLicenseValid(license))
                    {
                        _logger.LogWarning("License not valid");
                        return ResultExtensions.CreateErrorResult(
                            "License not valid",
                            HttpStatusCode.BadRequest,
                            "License not valid",
                            ApiErrorCodes.LicenseNotValid);
                    }

                    // Check usage limit
                    if (LicenseUtils.IsLicenseUsageLimitReached(license))
                    {
                        _logger.LogWarning("License usage limit reached");
                        return ResultExtensions.CreateErrorResult(
                            "License usage limit reached",
                            HttpStatusCode.BadRequest,
                            "License usage limit reached",
                            ApiErrorCodes.PagesLimitReached);
                    }

                    // Check borrowed time
                    if (LicenseUtils.BorrowTimeExpired((DateTime)borrowTime))
                    {
                        _logger.LogWarning("Borrow time expired");
                        return ResultExtensions.CreateErrorResult(
                            "Borrow time expired",
                            HttpStatusCode.BadRequest,
                            "Borrow time expired",
                            ApiErrorCodes.BorrowTimeExpired);
                    }

                    // Create result
                    var result = CreateValidationResponse(license, license.Products, userClaims.Token);

                    _logger.LogInformation("Operation finished");
                    return ResultExtensions.CreateSuccessResult(result, HttpStatusCode.OK);
                }
            }
        }

        /// <summary>
        /// Remaining comes from LicenseUtils.GetRemainingAndOverconsumption, applied to the
        /// included total and the consumed pages.
        /// </summary>
        private static ValidationResponse CreateValidationResponse(License license, IEnumerable<LicenseProducts>? products, string token)
        {
            // calculate remaining usage
            (int remaining, int overConsumtion) = LicenseUtils.GetRemainingAndOverconsumption(license.PagesIncludedTotal, license.PagesConsumed);

            // IsValid repeats the validity and usage checks against the same license object.
            return new ValidationResponse
            {
                Features = license.ActivatedFeatures,
                Product = license.ProductName,
                Products = LicenseProductData.From(products),
                LicenseType = LicenseUtils.GetLicenseType(license.LicenseType),
                EndDate = license.ExpirationDate != null ? DateOnly.FromDateTime((DateTime)license.ExpirationDate) : null,
                Period = Period.Year,
                Total = LicenseUtils.ReturnValueOrIntMax(license.PagesIncludedTotal),
                Remaining = remaining,
                Overconsumption = 0,
                Token = token,
                IsValid = LicenseUtils.IsLicenseValid(license) && !LicenseUtils.IsLicenseUsageLimitReached(license)
            };
        }
    }
}
