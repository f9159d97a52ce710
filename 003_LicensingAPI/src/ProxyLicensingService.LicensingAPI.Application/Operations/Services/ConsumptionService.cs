using FluentValidation;
using LicensingService.Shared.Utils.Dto;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class ConsumptionService(
        ILogger<ConsumptionService> logger,
        ILicenseServiceRepository licensingServiceRepo,
        IRegistrationFetchService registrationFetchService,
        IHttpContextService httpContextService,
        IValidator<ConsumeRequest> consumeRequestValidator
        ) : IConsumptionService
    {
        private readonly ILogger<ConsumptionService> _logger = logger;
        private readonly ILicenseServiceRepository _licenseServiceRepo = licensingServiceRepo;
        private readonly IRegistrationFetchService _registrationFetchService = registrationFetchService;
        private readonly IHttpContextService _httpContextService = httpContextService;
        private readonly IValidator<ConsumeRequest> _consumeRequestValidator = consumeRequestValidator;

        public async Task<Result> Consume(ConsumeRequest consumeRequest)
        {
            using (_logger.BeginScope("Operation: Consume"))
            {
                using (_logger.BeginScope($"TraceID: {consumeRequest.LicenseId}"))
                {
                    var validationResult = _consumeRequestValidator.Validate(consumeRequest);
                    if (!validationResult.IsValid)
                    {
                        _logger.LogWarning("Invalid request parameters");
                        return ResultExtensions.InvalidParametersResult("Invalid request parameters", validationResult);
                    }

                    UserClaimsForLicense userClaims = _httpContextService.GetUserClaims();
                    if (consumeRequest.LicenseId != userClaims.LicenseId)
                    {
                        _logger.LogWarning("Access denied: User is not authorized to access this resource");
                        return ResultExtensions.CreateErrorResult("Access denied", HttpStatusCode.Unauthorized, "User is not authorized to access this resource");
                    }

                    DateTime? borrowTime = await _registrationFetchService.GetRegistrationBorrowTimeAsync(consumeRequest.LicenseId);
                    if (borrowTime == null)
                    {
                        _logger.LogWarning("Consume failed because license was not added to this system");
                        return ResultExtensions.CreateErrorResult("License not added", HttpStatusCode.BadRequest, "License was not added to this system", ApiErrorCodes.LicenseNotFound);
                    }

                    License? license = await _licenseServiceRepo.GetLicenseAsync(consumeRequest.LicenseId);
                    if (license == null)
                    {
                        _logger.LogWarning("Consume failed because license not found");
                        return ResultExtensions.CreateErrorResult("License not found", HttpStatusCode.BadRequest, "License not found", ApiErrorCodes.LicenseNotFound);
                    }

                    if (!LicenseUtils.IsLicenseValid(license))
                    {
                        _logger.LogWarning("License not valid");
                        return ResultExtensions.CreateErrorResult("License not valid", HttpStatusCode.BadRequest, "License not valid", ApiErrorCodes.LicenseNotValid);
                    }

                    if (LicenseUtils.IsLicenseUsageLimitReached(license))
                    {
                        _logger.LogWarning("License usage limit reached");
                        return ResultExtensions.CreateErrorResult("License usage limit reached", HttpStatusCode.BadRequest, "License usage limit reached", ApiErrorCodes.PagesLimitReached);
                    }

                    if (LicenseUtils.BorrowTimeExpired((DateTime)borrowTime))
                    {
                        _logger.LogWarning("Borrow time expired");
                        return ResultExtensions.CreateErrorResult("Borrow time expired", HttpStatusCode.BadRequest, "Borrow time expired", ApiErrorCodes.BorrowTimeExpired);
                    }

                    License? updated = await _licenseServiceRepo.UpdateConsumptionAsync(
                        consumeRequest.LicenseId,
                        consumeRequest.Consumption,
                        consumeRequest.Product,
                        consumeRequest.FeatureConsumptions ?? new Dictionary<string, int>());
                    if (updated == null)
                    {
                        _logger.LogWarning("Consume failed because product is missing");
                        return ResultExtensions.CreateErrorResult("Product missing", HttpStatusCode.BadRequest, "Product missing", ApiErrorCodes.ProductMissing);
                    }

                    (int remaining, int overconsumption) = LicenseUtils.GetRemainingAndOverconsumption(updated.PagesIncludedTotal, updated.PagesConsumed);

                    _logger.LogInformation("Operation finished");
                    return ResultExtensions.CreateSuccessResult(new ConsumeResponse
                    {
                        Total = LicenseUtils.ReturnValueOrIntMax(updated.PagesIncludedTotal),
                        Remaining = remaining,
                        Overconsumption = overconsumption,
                        Token = userClaims.Token
                    }, HttpStatusCode.OK);
                }
            }
        }
    }
}
