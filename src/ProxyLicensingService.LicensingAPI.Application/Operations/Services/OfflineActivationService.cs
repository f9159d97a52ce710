/*
 * Runs a two-step offline licensing exchange. Export turns a license key into an encoded token
 * that asks for an activation or a renewal, and stores it as a cached token for that license.
 * Import decodes a returned token, checks it against the cached token, and then creates or updates
 * the license's offline registration. Export has to come first: import fails unless a cached token
 * exists, is no more than a day old and has the same id as the imported token. Licenses registered
 * online are refused both ways, and a successful import deletes the cached token so the same token
 * cannot be imported again.
 */
using FluentValidation;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Net;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class OfflineActivationService : IOfflineActivationService
    {
        private readonly ILogger<OfflineActivationService> _logger;
        /// <summary>
        /// Holds the online registrations, offline registrations and cached tokens, and is the only
        /// store this service reads from or writes to.
        /// </summary>
        private readonly ILicenseServiceRepository _licenseServiceRepo;
        private readonly ILicenseCreatorApi _licenseCreatorApi;
        private readonly IEncryptionService _encryptionService;
        private readonly IValidator<ExportActivationRequest> _exportActivationRequestValidator;
        private readonly IValidator<ImportActivationRequest> _importActivationRequestValidator;
        private readonly ISystemIdProvider _systemIdProvider;


        public OfflineActivationService(
            ILogger<OfflineActivationService> logger, ILicenseServiceRepository licenseServiceRepo, ILicenseCreatorApi licenseCreatorApi, IEncryptionService encryptionService,
            IValidator<ExportActivationRequest> exportActivationRequestValidator, IValidator<ImportActivationRequest> importActivationRequestValidator, ISystemIdProvider systemIdProvider)
        {
            _logger = logger;
            _licenseServiceRepo = licenseServiceRepo;
            _licenseCreatorApi = licenseCreatorApi;
            _encryptionService = encryptionService;
            _exportActivationRequestValidator = exportActivationRequestValidator;
            _importActivationRequestValidator = importActivationRequestValidator;
            _systemIdProvider = systemIdProvider;
        }

        /// <summary>
        /// Checks run in this order: request validation, license key parsing, online registration,
        /// pending removal, then reuse of a fresh cached token. A new token is generated only if
        /// all of them pass, and which kind depends on whether an offline registration already
        /// exists.
        /// </summary>
        public async Task<Result> ExportActivationAsync(ExportActivationRequest request)
        {
            var resultValidation = _exportActivationRequestValidator.Validate(request);
            if (!resultValidation.IsValid)
            {
                _logger.LogWarning("Invalid request parameters");
                return ResultExtensions.InvalidParametersResult("Invalid request parameters", resultValidation);
            }

            // check license key validity
            int licenseId;
            try
            {
                // Any exception thrown while deriving the id is turned into a 400 result that
                // echoes the key. The exception itself is not logged.
                licenseId = _licenseCreatorApi.GetLicenseIdFromLicenseKey(request.LicenseKey);
            }
            catch
            {
                var msg = "Invalid license key: " + request.LicenseKey;
                _logger.LogError("ExportActivationAsync failed - Invalid license key");
                return ResultExtensions.CreateErrorResult("Export activation failed", HttpStatusCode.BadRequest, msg);
            }

            // check license online registration
            if (await _licenseServiceRepo.LicenseRegistrationExistsAsync(licenseId))
            {
                // Online and offline registration are mutually exclusive here, so an
                // online-registered license can never receive an offline token.
                var msg = "License is already registered in online mode";
                _logger.LogError($"ExportActivationAsync failed - {msg} ");
                return ResultExtensions.CreateErrorResult("Export activation failed", HttpStatusCode.BadRequest, msg);
            }

            // The system id is fetched once and embedded in whichever token is generated below.
            var systemId = await _systemIdProvider.GetSystemIdAsync();
            using (_logger.BeginScope("Operation: ExportActivationAsync"))
            {
                // The scope labelled TraceId carries the numeric license id, so every log entry
                // below can be grouped per license.
                using (_logger.BeginScope($"TraceId: {licenseId}"))
                {
                    // check  pending removals
                    var cachedToken = await _licenseServiceRepo.GetCachedTokenAsync(licenseId);
                    // A cached Remove token blocks export no matter how old it is, because
                    // IsPendingRemoval ignores the timestamp.
                    if (IsPendingRemoval(cachedToken))
                    {
                        _logger.LogError($"ExportActivationAsync failed - There is a pending removal for this license.");
                        return ResultExtensions.CreateErrorResult("Export activation failed", HttpStatusCode.BadRequest, "There is a pending removal for this license");
                    }

                    // check already fetched and valid token exists for activation and renewal
                    if (IsCachedTokenValid(cachedToken))
                    {
                        // Returning the stored encrypted string keeps the token id unchanged, so
                        // repeated exports within a day all match the cached token that import
                        // will check.
                        var cachedResult = new ExportActivationResponse() { OfflineToken = cachedToken.EncryptedToken };
                        return ResultExtensions.CreateSuccessResult(cachedResult, HttpStatusCode.OK);
                    }

                    // delete expired token or action mismatch (extend after remove)
                    if (cachedToken != null)
                    {
                        // Reaching this point means the cached token is an Add or Extend older
                        // than a day, or has some other non-Remove action. It is deleted so the
                        // new token takes its place.
                        await _licenseServiceRepo.RemoveCachedTokenAsync(cachedToken.Id);
                    }

                    // find offline registration
                    var offlineRegistration = await _licenseServiceRepo.GetOfflineRegistrationIncludeLicenseAndFeatureConsumptionsAsync(licenseId);

                    string token;
                    // No offline registration means a first activation (Add). An existing one
                    // means a renewal (Extend), which carries the current consumption figures.
                    if (offlineRegistration == null)
                    {
                        token = await GenerateTokenForActivation(licenseId, request.LicenseKey, systemId, request.ComputerName);
                    }
                    else
                    {
                        // The License navigation and its consumptions come from the Include-style
                        // repository call above, so they must be loaded for this argument list to
                        // work.
                        token = await GenerateTokenForRenewal(licenseId, request.LicenseKey, systemId, request.ComputerName, offlineRegistration.License.CachedPagesConsumed, offlineRegistration.License.FeatureConsumptions, offlineRegistration.License.Products);
                    }

                    var exportResult = new ExportActivationResponse() { OfflineToken = token };
                    return ResultExtensions.CreateSuccessResult(exportResult, HttpStatusCode.OK);
                }
            }
        }

        /// <summary>
        /// Validates the request, decodes the token, and then requires four things in turn: the
        /// license is not online, a cached token exists, neither timestamp is stale, and the token
        /// ids match. Only then does it apply the action and delete the cached token.
        /// </summary>
        public async Task<Result> ImportActivationAsync(ImportActivationRequest request)
        {
            var resultValidation = _importActivationRequestValidator.Validate(request);
            if (!resultValidation.IsValid)
            {
                _logger.LogWarning("Invalid request parameters");
                return ResultExtensions.InvalidParametersResult("Invalid request parameters", resultValidation);
            }

            // Decode token string to dto
            var decodedTokenResult = _encryptionService.Decode<ImportActivationDTO>(request.OfflineToken);
            // A token that fails to decode returns 400 with the decoder's own error message,
            // before anything is read from the repository.
            if (!decodedTokenResult.IsSuccess)
            {
                _logger.LogError($"Import activation failed. {decodedTokenResult.ErrorMessage}.");
                return ResultExtensions.CreateErrorResult("Import activation failed", HttpStatusCode.BadRequest, decodedTokenResult.ErrorMessage);
            }
            var importRequest = decodedTokenResult.Value;

            using (_logger.BeginScope("Operation: ImportActivationAsync"))
            {
                // The license id inside the decoded token is used for every lookup below. This
                // relies on the encryption service rejecting tokens that were not produced for
                // this exchange.
                using (_logger.BeginScope($"TraceId: {importRequest.License.Id}"))
                {
                    var isRegisteredOnline = await _licenseServiceRepo.LicenseRegistrationExistsAsync(importRequest.License.Id);
                    if (isRegisteredOnline)
                    {
                        _logger.LogError("Import activation failed. License is already registered in online mode.");
                        return ResultExtensions.CreateErrorResult("Import activation failed", HttpStatusCode.BadRequest, "License is already registered in online mode");
                    }

                    var cachedToken = await _licenseServiceRepo.GetCachedTokenAsync(importRequest.License.Id);
                    // A missing cached token means no export happened, or the export was already
                    // consumed by an earlier successful import.
                    if (cachedToken == null)
                    {
                        _logger.LogError($"Import activation failed. There is no pending import.");
                        return ResultExtensions.CreateErrorResult("Import activation failed", HttpStatusCode.BadRequest, "There is no pending import");
                    }
                    // Both the decoded timestamp and the cached token's timestamp must lie within
                    // one day. For example, a cached token from 10:00 is still accepted at 10:00
                    // the next day but rejected at 10:01. The comparison is strictly greater-than,
                    // so exactly 24 hours passes.
                    if (DateTime.UtcNow > importRequest.TimeStamp.AddDays(1) || DateTime.UtcNow > cachedToken.TimeStamp.AddDays(1))
                    {
                        _logger.LogError($"Import activation failed. Token expired.");
                        return ResultExtensions.CreateErrorResult("Import activation failed", HttpStatusCode.BadRequest, "Token expired");
                    }

                    // Only the most recently exported token id is accepted. A token from an export
                    // that was later replaced fails here.
                    if (cachedToken.Id != importRequest.TokenId)
                    {
                        _logger.LogError($"Import activation failed. Make sure to import the latest token.");
                        return ResultExtensions.CreateErrorResult("Import activation failed", HttpStatusCode.BadRequest, "Make sure to import the latest token");
                    }

                    // An action other than Add or Extend changes no registration, yet still falls
                    // through to delete the cached token and report success.
                    if (importRequest.Action == OfflineActivationAction.Add)
                    {
                        await ImportTokenForActivation(importRequest);
                    }
                    else if (importRequest.Action == OfflineActivationAction.Extend)
                    {
                        await ImportTokenForRenewal(importRequest);
                    }

                    // The cached token is deleted only after the import work completes. If that
                    // work throws, the token stays and the import can be retried.
                    await _licenseServiceRepo.RemoveCachedTokenAsync(cachedToken.Id);
                    return ResultExtensions.CreateSuccessResult(new object(), HttpStatusCode.OK);
                }
            }
        }

        private bool IsPendingRemoval(Operations.Models.CachedToken? cachedToken)
        {
            // The action alone decides this; age is not considered.
            return cachedToken != null && cachedToken.Action == Operations.Models.TokenActivationAction.Remove;
        }

        private bool IsCachedTokenValid(Operations.Models.CachedToken? cachedToken)
        {
            // Freshness is inclusive: exactly 24 hours after TimeStamp still counts as valid.
            // Remove and any other action return false even when fresh.
            if (cachedToken != null && DateTime.UtcNow <= cachedToken.TimeStamp.AddDays(1))
            {
                return cachedToken.Action == Operations.Models.TokenActivationAction.Add || cachedToken.Action == Operations.Models.TokenActivationAction.Extend;
            }
            return false;
        }

        /// <summary>
        /// Each call creates a new GUID token id and persists a cached token before returning, so
        /// the returned string is always backed by a repository row.
        /// </summary>
        private async Task<string> GenerateTokenForActivation(int licenseId, string licenseKey, string systemId, string comment)
        {
            var exportDto = new ExportActivationDTO()
            {
                LicenseId = licenseId,
                LicenseKey = licenseKey,
                TokenId = Guid.NewGuid().ToString(),
                SystemId = systemId,
                Timestamp = DateTime.UtcNow,
                Action = OfflineActivationAction.Add,
                Comment = comment,
            };

            var offlineToken = _encryptionService.Encode(exportDto);
            await CreateCachedTokenAsync(licenseId, exportDto, offlineToken);
            return offlineToken;
        }

        /// <summary>
        /// Unlike activation, the token also carries a snapshot of consumption: the license's
        /// cached pages, pages per feature, and cached pages per product. Import later compares its
        /// figures against the stored ones.
        /// </summary>
        private async Task<string> GenerateTokenForRenewal(int licenseId, string licenseKey, string systemId, string comment, int cachedPagesConsumed, ICollection<Operations.Models.FeatureConsumption> featureConsumptions, ICollection<Operations.Models.LicenseProducts> products)
        {
            var exportDto = new ExportActivationDTO()
            {
                LicenseId = licenseId,
                LicenseKey = licenseKey,
                TokenId = Guid.NewGuid().ToString(),
                SystemId = systemId,
                Timestamp = DateTime.UtcNow,
                Action = OfflineActivationAction.Extend,
                CachedPagesConsumed = cachedPagesConsumed,
                Comment = comment,
                FeatureConsumptionList = featureConsumptions.Select(fc => new FeatureConsumptionData { Feature = fc.Feature, Consumption = fc.PagesConsumed}).ToList(),
                ProductConsumptionList = products.Select(p => new ProductConsumptionData { Product = p.Product, Consumption = p.CachedPagesConsumed}).ToList()
            };

            var offlineToken = _encryptionService.Encode(exportDto);
            await CreateCachedTokenAsync(licenseId, exportDto, offlineToken);
            return offlineToken;
        }

        private async Task CreateCachedTokenAsync(int licenseId, ExportActivationDTO exportDto, string offlineToken)
        {
            // The cached token keeps the exact id and timestamp that were encoded, which the
            // import-side id match and one-day check rely on.
            var cachedToken = new Operations.Models.CachedToken()
            {
                Id = exportDto.TokenId,
                Action = (Operations.Models.TokenActivationAction)exportDto.Action,
                LicenseId = licenseId,
                TimeStamp = exportDto.Timestamp,
                EncryptedToken = offlineToken
            };
            await _licenseServiceRepo.CreateCachedTokenAsync(cachedToken);
        }


        private async Task ImportTokenForActivation(ImportActivationDTO importRequest)
        {
            // One timestamp is reused for LastSyncTime and the borrow-time base so the two stay
            // consistent.
            var utcNow = DateTime.UtcNow;

            // YearStartingConsumption starts equal to CachedPagesConsumed, so a fresh activation
            // begins its year with no consumption beyond what the token reports.
            var license = new Operations.Models.License()
            {
                Id = importRequest.License.Id,
                IsActive = importRequest.License.IsActive,
                ActivatedFeatures = importRequest.License.ActivatedFeatures,
                ProductName = importRequest.License.ProductName,
                ArticleCode = LicenseUtils.ParseArticleCode(importRequest.License.ArticleCode),
                LicenseType = importRequest.License.LicenseType,
                PagesIncludedTotal = importRequest.License.PagesIncludedTotal,
                PagesConsumed = importRequest.License.PagesConsumed,
                CachedPagesConsumed = importRequest.CachedPagesConsumed,
                YearStartingConsumption = importRequest.CachedPagesConsumed,
                Period = importRequest.License.Period,
                ExpirationDate = importRequest.License.ExpirationDate,
                LastSyncTime = utcNow,
                IsBlocking = importRequest.License.IsBlocking,
                OverUsageLimit = importRequest.License.OverUsageLimit,
            };
            // Products from the decoded license are merged into the new license before it is saved
            // with the registration.
            LicenseUtils.MergeProducts(license, importRequest.License.Products);

            // BorrowTime is stored as an absolute instant: the import moment plus the duration
            // carried in the token.
            var offlineRegistration = new Operations.Models.OfflineRegistration()
            {
                LicenseId = license.Id,
                License = license,
                LicenseKey = importRequest.LicenseKey,
                BorrowTime = utcNow.Add(importRequest.BorrowTime),
            };

            await _licenseServiceRepo.CreateOfflineRegistrationAsync(offlineRegistration);
        }

        /// <summary>
        /// The decoded license (former) is applied to the stored one (current) inside the
        /// repository's update callback. The exception is page consumption, which is reconciled
        /// rather than overwritten.
        /// </summary>
        private async Task ImportTokenForRenewal(ImportActivationDTO importRequest)
        {
            var former = importRequest.License;

            await _licenseServiceRepo.UpdateOfflineRegistrationAsync(
                former.Id,
                registration =>
                {
                    var current = registration.License;

                    // We are not supposed to change the borrow time for online licenses.
                    // However, there is no possibility to stop the offline activation when the remote token expires.
                    // Therefore, we set the entire value here and will check it during a validation.
                    registration.BorrowTime = DateTime.UtcNow.Add(importRequest.BorrowTime);

                    // settle pages consumptions
                    if (importRequest.CachedPagesConsumed <= current.CachedPagesConsumed)
                    {
                        // in case there has been consumption on the current main and upon cached license, add the difference to the new
                        var offlineConsumption = current.CachedPagesConsumed - importRequest.CachedPagesConsumed;
                        // Stored cached pages at or above the token's value mean pages were
                        // consumed offline after export. For example, stored 120, token 100,
                        // former.PagesConsumed 500: the offline consumption is 20, so
                        // PagesConsumed becomes 520 and the cached count stays at 120.
                        current.PagesConsumed = former.PagesConsumed + offlineConsumption;
                    }
                    else
                    {
                        // otherwise, let's set the new consumption
                        current.CachedPagesConsumed = importRequest.CachedPagesConsumed;
                        // When the token reports more cached pages than are stored, for example
                        // 150 against 120, the stored count is raised to 150 and the returned
                        // PagesConsumed is taken as-is.
                        current.PagesConsumed = former.PagesConsumed;
                    }

                    current.IsActive = former.IsActive;
                    current.ActivatedFeatures = former.ActivatedFeatures;
                    current.ProductName = former.ProductName;
                    // The article code is parsed again the same way as on activation, so both
                    // paths store it in the same form.
                    current.ArticleCode = LicenseUtils.ParseArticleCode(former.ArticleCode);
                    current.LicenseType = former.LicenseType;
                    current.PagesIncludedTotal = former.PagesIncludedTotal;
                    current.Period = former.Period;
                    current.ExpirationDate = former.ExpirationDate;
                    current.LastSyncTime = DateTime.UtcNow;

                    current.IsBlocking = former.IsBlocking;
                    current.OverUsageLimit = former.OverUsageLimit;

                    // On renewal, the yearly baseline comes from the token rather than from the
                    // cached pages, unlike activation.
                    current.YearStartingConsumption = importRequest.YearStartingConsumption;

                    // Products are merged first so that settlement below can find every product
                    // the token lists.
                    LicenseUtils.MergeProducts(current, former.Products);

                    // Per-product pages are reconciled against the product consumption list
                    // returned in the token.
                    LicenseUtils.SettleProductPages(current, former.Products, importRequest.ProductConsumptionList);

                    // step into the next lifecycle
                    foreach (var fc in current.FeatureConsumptions)
                    {
                        // Feature counters are reset because their values were already sent in the
                        // export snapshot. Keeping them would count them twice at the next
                        // renewal.
                        fc.PagesConsumed = 0;
                    }
                }
            );
        }
    }
}
