/*
 * Records consumption against a license and reports what is left. Consume checks the request
 * shape, then runs the shared license validation, and only when that returns OK does it write the
 * consumption through the repository. The updated license's totals are turned into remaining and
 * overconsumption figures, and the token in the caller's claims is echoed back. Any failing step
 * returns its own Result and stops, so no consumption is stored after a failed check.
 */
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
        IValidationService validationService,
        IHttpContextService httpContextService,
        IValidator<ConsumeRequest> consumeRequestValidator
        ) : IConsumptionService
    {
        private readonly ILogger<ConsumptionService> _logger = logger;
        private readonly ILicenseServiceRepository _licenseServiceRepo = licensingServiceRepo;
        private readonly IValidationService _validationService = validationService;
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

                    // The checks of validate, in its order: claims, registration, validity, usage limit, borrow time
                    Result validation = await _validationService.Validate(consumeRequest.LicenseId);
                    // Any non-OK validation result, whatever its status code, is returned to the
                    // caller unchanged, before the repository is touched.
                    if (validation.StatusCode != HttpStatusCode.OK)
                    {
                        return validation;
                    }

                    // A null FeatureConsumptions is replaced by an empty dictionary, so the
                    // repository never receives null for it.
                    License? updated = await _licenseServiceRepo.UpdateConsumptionAsync(
                        consumeRequest.LicenseId,
                        consumeRequest.Consumption,
                        consumeRequest.Product,
                        consumeRequest.FeatureConsumptions ?? new Dictionary<string, int>());
                    // The repository signals a missing product by returning null rather than
                    // throwing, and this becomes a 400 with the ProductMissing error code.
                    if (updated == null)
                    {
                        _logger.LogWarning("Consume failed because product is missing");
                        return ResultExtensions.CreateErrorResult("Product missing", HttpStatusCode.BadRequest, "Product missing", ApiErrorCodes.ProductMissing);
                    }

                    (int remaining, int overconsumption) = LicenseUtils.GetRemainingAndOverconsumption(updated.PagesIncludedTotal, updated.PagesConsumed);

                    _logger.LogInformation("Operation finished");
                    // Total goes through ReturnValueOrIntMax, while Remaining and Overconsumption
                    // come from the stored total and consumed pages. The token is read from the
                    // current user's claims, not from the request.
                    return ResultExtensions.CreateSuccessResult(new ConsumeResponse
                    {
                        Total = LicenseUtils.ReturnValueOrIntMax(updated.PagesIncludedTotal),
                        Remaining = remaining,
                        Overconsumption = overconsumption,
                        Token = _httpContextService.GetUserClaims().Token
                    }, HttpStatusCode.OK);
                }
            }
        }
    }
}
