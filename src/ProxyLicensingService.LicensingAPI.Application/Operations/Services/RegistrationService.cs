/*
 * Registers and unregisters licenses on this proxy by coordinating the remote licensing service
 * with the local repository. Adding validates the request, derives the license id from the key,
 * refuses licenses already registered offline and calls the remote add with a fresh random token.
 * It stores the returned license with a registration only after that token comes back unchanged.
 * Removing asks the remote service first and deletes locally only when that call did not throw
 * ApiException, and removing all repeats single removal for each stored registration. Remote
 * refusals are mapped to error results by RefusalResult.
 */
using FluentValidation;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System;
using System.Net;
using System.Threading.Tasks;
using AddRequest = TalvoDor.Client.Autogeneration.AddRequest;
using AddResponse = TalvoDor.Client.Autogeneration.AddResponse;
using ApiException = TalvoDor.Client.Autogeneration.ApiException;
using ServerRefusal = TalvoDor.Client.Autogeneration.ApiException<TalvoDor.Client.Autogeneration.ApiErrorResponse>;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class RegistrationService(
        ILogger<RegistrationService> logger,
        ILicenseServiceRepository licenseServiceRepo,
        ILicenseAPIClientFactory licenseAPIClientFactory,
        ILicenseCreatorApi licenseCreatorApi,
        ITokenService tokenService,
        ISystemIdProvider systemIdProvider,
        IValidator<AddLicenseRequest> addLicenseRequestValidator,
        IValidator<RemoveLicenseRequest> removeLicenseRequestValidator
        ) : IRegistrationService
    {
        private readonly ILogger<RegistrationService> _logger = logger;
        private readonly ILicenseServiceRepository _licenseServiceRepo = licenseServiceRepo;
        private readonly ILicenseAPIClientFactory _licenseAPIClientFactory = licenseAPIClientFactory;
        private readonly ILicenseCreatorApi _licenseCreatorApi = licenseCreatorApi;
        private readonly ITokenService _tokenService = tokenService;
        private readonly ISystemIdProvider _systemIdProvider = systemIdProvider;
        private readonly IValidator<AddLicenseRequest> _addLicenseRequestValidator = addLicenseRequestValidator;
        private readonly IValidator<RemoveLicenseRequest> _removeLicenseRequestValidator = removeLicenseRequestValidator;

        /// <summary>
        /// Nothing is written locally until validation, key parsing, the offline check, the remote
        /// call and the token check have all passed, so any early return leaves the repository
        /// unchanged.
        /// </summary>
        public async Task<Result> AddLicenseAsync(AddLicenseRequest request)
        {
            var validationResult = _addLicenseRequestValidator.Validate(request);
            if (!validationResult.IsValid)
            {
                _logger.LogWarning("Invalid request parameters");
                return ResultExtensions.InvalidParametersResult("Invalid request parameters", validationResult);
            }

            int licenseId;
            try
            {
                // Any exception from key parsing, whatever its type, becomes a 400 naming the key.
                licenseId = _licenseCreatorApi.GetLicenseIdFromLicenseKey(request.LicenseKey);
            }
            catch
            {
                _logger.LogError("AddLicenseAsync failed - Invalid license key");
                return ResultExtensions.CreateErrorResult("Add license failed", HttpStatusCode.BadRequest, "Invalid license key: " + request.LicenseKey);
            }

            // The scopes start only after the license id is known, so the earlier failures are
            // logged outside them.
            using (_logger.BeginScope("Operation: AddLicenseAsync"))
            {
                using (_logger.BeginScope($"TraceId: {licenseId}"))
                {
                    // A license registered in offline mode cannot also be added online; that
                    // returns 400 before any remote call.
                    if (await _licenseServiceRepo.OfflineRegistrationExistsAsync(licenseId))
                    {
                        _logger.LogError("AddLicenseAsync failed - License is already registered in offline mode");
                        return ResultExtensions.CreateErrorResult("Add license failed", HttpStatusCode.BadRequest, "License is already registered in offline mode");
                    }

                    string systemId = await _systemIdProvider.GetSystemIdAsync();
                    // The random token created here is handed to the client and must equal the
                    // token in the response; a mismatch is treated as an unverified reply.
                    string token = _tokenService.CreateRandomToken(20);
                    AddResponse response;
                    try
                    {
                        // Only ApiException from the remote add is turned into a result; any other
                        // exception propagates to the caller.
                        response = await _licenseAPIClientFactory
                            .CreateLicensingServiceClient(systemId, token, licenseId)
                            .AddAsync(licenseId, new AddRequest { LicenseKey = request.LicenseKey, ComputerName = request.ComputerName });
                    }
                    catch (ApiException e)
                    {
                        _logger.LogError(e, "AddLicenseAsync failed - Licensing Service API call");
                        return RefusalResult("Add license failed", e);
                    }
                    // A mismatched token returns 500 with no detail, and nothing is stored.
                    if (response.Token != token) { _logger.LogError("Unverified server response for client AddAsync"); return ResultExtensions.CreateErrorResult("Internal Server Error", HttpStatusCode.InternalServerError, null, null); }

                    // One timestamp serves as both LastSyncTime and the base of BorrowTime, so
                    // both describe the same sync moment.
                    DateTime utcNow = DateTime.UtcNow;
                    License license = new()
                    {
                        Id = response.License.Id,
                        IsActive = response.License.IsActive,
                        ActivatedFeatures = response.License.ActivatedFeatures,
                        ProductName = response.License.ProductName,
                        ArticleCode = LicenseUtils.ParseArticleCode(response.License.ArticleCode.ToString()),
                        LicenseType = response.License.LicenseType,
                        PagesIncludedTotal = response.License.PagesIncludedTotal,
                        PagesConsumed = response.License.PagesConsumed,
                        Period = response.License.Period,
                        ExpirationDate = response.License.ExpirationDate,
                        LastSyncTime = utcNow,
                        IsBlocking = response.License.IsBlocking,
                        OverUsageLimit = response.License.OverUsageLimit,
                    };
                    // Product data from the response is merged into the new license before it is
                    // saved.
                    LicenseUtils.MergeProducts(license, LicenseProductData.From(response.License.Products));

                    // BorrowTime is the sync moment plus the duration string from the response:
                    // with 7.00:00:00 it lands seven days after LastSyncTime.
                    await _licenseServiceRepo.CreateLicenseRegistrationAsync(new LicenseRegistration
                    {
                        LicenseId = license.Id,
                        License = license,
                        LicenseKey = request.LicenseKey,
                        SystemId = systemId,
                        BorrowTime = utcNow.Add(TimeSpan.Parse(response.BorrowTime))
                    });

                    _logger.LogInformation("Operation finished");
                    return ResultExtensions.CreateSuccessResult(new AddLicenseResponse { IsSuccessful = true }, HttpStatusCode.OK);
                }
            }
        }

        /// <summary>
        /// Validates, looks the registration up by key, asks the remote service to remove it, and
        /// only then deletes the license and its registrations locally.
        /// </summary>
        public async Task<Result> RemoveLicenseAsync(RemoveLicenseRequest request)
        {
            var validationResult = _removeLicenseRequestValidator.Validate(request);
            if (!validationResult.IsValid)
            {
                _logger.LogWarning("Invalid request parameters");
                return ResultExtensions.InvalidParametersResult("Invalid request parameters", validationResult);
            }

            using (_logger.BeginScope("Operation: RemoveLicenseAsync"))
            {
                LicenseRegistration registration = await _licenseServiceRepo.GetLicenseRegistrationAsync(request.LicenseKey);
                // An unknown key gives 400 without contacting the remote service.
                if (registration == null)
                {
                    _logger.LogError("RemoveLicenseAsync failed - License not registered");
                    return ResultExtensions.CreateErrorResult("Remove license failed", HttpStatusCode.BadRequest, "License not registered");
                }

                using (_logger.BeginScope($"TraceId: {registration.LicenseId}"))
                {
                    try
                    {
                        // The remote removal uses the system id saved at registration time, not
                        // the current one, together with a fresh random token.
                        await _licenseAPIClientFactory
                            .CreateLicensingServiceClient(registration.SystemId, _tokenService.CreateRandomToken(20), registration.LicenseId)
                            .RemoveAsync(registration.LicenseId);
                    }
                    catch (ApiException e)
                    {
                        _logger.LogError(e, "RemoveLicenseAsync failed - Licensing Service API call");
                        return RefusalResult("Remove license failed", e);
                    }

                    // Reached only when the remote call did not throw ApiException. After a
                    // refusal the local registration remains, so the removal can be retried.
                    await _licenseServiceRepo.RemoveLicenseWithRegistrationsAsync(registration.LicenseId);

                    _logger.LogInformation("Operation finished");
                    return ResultExtensions.CreateSuccessResult(new RemoveLicenseResponse { IsSuccessful = true }, HttpStatusCode.OK);
                }
            }
        }

        /// <summary>
        /// Each registration is removed through RemoveLicenseAsync, so every one gets the same
        /// validation, remote call and local deletion.
        /// </summary>
        public async Task<Result> RemoveAllLicensesAsync()
        {
            using (_logger.BeginScope("Operation: RemoveAllLicensesAsync"))
            {
                bool isSuccessful = true;
                foreach (LicenseRegistration registration in await _licenseServiceRepo.GetLicenseRegistrationsAsync())
                {
                    Result result = await RemoveLicenseAsync(new RemoveLicenseRequest { LicenseKey = registration.LicenseKey });
                    // A failure does not stop the loop; it only clears the flag. With three
                    // registrations and the second refused, all three are attempted and the reply
                    // is 200 with IsSuccessful false.
                    isSuccessful &= result.StatusCode == HttpStatusCode.OK;
                }

                return ResultExtensions.CreateSuccessResult(new RemoveAllLicensesResponse { IsSuccessful = isSuccessful }, HttpStatusCode.OK);
            }
        }

        /// <summary>
        /// A refusal carrying a parsed error body keeps the server's title, falling back to the
        /// given one, and its detail; otherwise the given title and the exception message are used.
        /// Either way the HTTP status is the remote status code cast to HttpStatusCode, so a 409
        /// from the service becomes Conflict here.
        /// </summary>
        private static Result RefusalResult(string title, ApiException e)
        {
            if (e is ServerRefusal refusal && refusal.Result != null)
            {
                return ResultExtensions.CreateErrorResult(refusal.Result.Title ?? title, (HttpStatusCode)e.StatusCode, refusal.Result.Detail);
            }

            return ResultExtensions.CreateErrorResult(title, (HttpStatusCode)e.StatusCode, e.Message);
        }
    }
}
