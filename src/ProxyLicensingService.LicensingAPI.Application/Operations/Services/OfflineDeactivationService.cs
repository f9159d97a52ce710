/*
 * Runs the two-step offline deactivation of a license. ExportDeactivationAsync validates the
 * request and maps the license key to a license id. It then either returns a still-valid cached
 * removal token, or builds a new encrypted token from the offline registration's consumption data,
 * marks the license inactive and caches the token. ImportDeactivationAsync decodes a returned
 * token and checks that a cached token exists, that both timestamps are under a day old and that
 * the ids match. Only then does it delete the license and the cached token, so the cached token is
 * the state shared by both calls and export must come first.
 */
using FluentValidation;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services;

public class OfflineDeactivationService : IOfflineDeactivationService
{
    private readonly ILogger<OfflineDeactivationService> _logger;
    private readonly ILicenseServiceRepository _licenseServiceRepo;
    /// <summary>
    /// Used only to turn the license key of an export request into a numeric license id.
    /// </summary>
    private readonly ILicenseCreatorApi _licenseCreatorApi;
    private readonly IEncryptionService _encryptionService;
    private readonly IValidator<ExportDeactivationRequest> _exportDeactivationRequestValidator;
    private readonly IValidator<ImportDeactivationRequest> _importDeactivationRequestValidator;
    private readonly ISystemIdProvider _systemIdProvider;

    public OfflineDeactivationService(ILogger<OfflineDeactivationService> logger,
        ILicenseServiceRepository licenseServiceRepo,
        ILicenseCreatorApi licenseCreatorApi,
        IEncryptionService encryptionService,
        IValidator<ExportDeactivationRequest> exportDeactivationRequestValidator,
        IValidator<ImportDeactivationRequest> importDeactivationRequestValidator,
        ISystemIdProvider systemIdProvider)
    {
        _logger = logger;
        _licenseServiceRepo = licenseServiceRepo;
        _licenseCreatorApi = licenseCreatorApi;
        _encryptionService = encryptionService;
        _exportDeactivationRequestValidator = exportDeactivationRequestValidator;
        _importDeactivationRequestValidator = importDeactivationRequestValidator;
        _systemIdProvider = systemIdProvider;
    }

    /// <summary>
    /// Returns 400 when validation fails, when the key cannot be mapped or when the license has no
    /// offline registration; otherwise it returns 200 with an encrypted token. Repeating the call
    /// within a day returns the same cached token, so retries leave the token id and license state
    /// as they were.
    /// </summary>
    public async Task<Result> ExportDeactivationAsync(ExportDeactivationRequest request)
    {
        var validationResult = _exportDeactivationRequestValidator.Validate(request);
        if (!validationResult.IsValid)
        {
            _logger.LogWarning("Invalid request parameters");
            return ResultExtensions.InvalidParametersResult("Invalid request parameters", validationResult);
        }

        int licenseId;
        try
        {
            // Every exception is caught here, so any failure in key parsing becomes a 400 result
            // instead of escaping the service.
            licenseId = _licenseCreatorApi.GetLicenseIdFromLicenseKey(request.LicenseKey);
        }
        catch (Exception)
        {
            var errorMessage = "Invalid license key: " + request.LicenseKey;
            _logger.LogError("ExportDeactivationAsync failed - Invalid license key ");
            return ResultExtensions.CreateErrorResult("ExportDeactivationAsync failed", HttpStatusCode.BadRequest, errorMessage);
        }

        var systemId = await _systemIdProvider.GetSystemIdAsync();

        using var opScope = _logger.BeginScope("Operation: ExportDeactivationAsync");
        using var traceScope = _logger.BeginScope($"TraceId: {licenseId}");

        var cachedToken = await _licenseServiceRepo.GetCachedTokenAsync(licenseId);
        if (IsCachedTokenValid(cachedToken))
        {
            return ResultExtensions.CreateSuccessResult(new ExportDeactivationResponse
            {
                OfflineToken = cachedToken!.EncryptedToken
            }, HttpStatusCode.OK);
        }

        var offlineRegistration = await _licenseServiceRepo.GetOfflineRegistrationIncludeLicenseAndFeatureConsumptionsAsync(licenseId);
        if (offlineRegistration == null)
        {
            _logger.LogError("Export removal failed - license is not registered.");
            return ResultExtensions.CreateErrorResult("Export removal failed", HttpStatusCode.BadRequest, "License not registered");
        }

        // Reached only when the cached token is missing or not reusable and the license is
        // registered. An expired or non-removal token is deleted before a new one is created.
        if (cachedToken != null)
        {
            await _licenseServiceRepo.RemoveCachedTokenAsync(cachedToken.Id);
        }

        // Generation also sets the license inactive and caches the new token, and after that an
        // import can complete the removal.
        var responseOfflineToken = await GenerateTokenForRemoval(request, licenseId, systemId, offlineRegistration);

        return ResultExtensions.CreateSuccessResult(new ExportDeactivationResponse
        {
            OfflineToken = responseOfflineToken
        }, HttpStatusCode.OK);
    }

    public async Task<Result> ImportDeactivationAsync(ImportDeactivationRequest request)
    {
        var validationResult = _importDeactivationRequestValidator.Validate(request);
        if (!validationResult.IsValid)
        {
            _logger.LogWarning("Invalid request parameters");
            return ResultExtensions.InvalidParametersResult("Invalid request parameters", validationResult);
        }

        // The token must decode into an ImportDeactivationDTO; a corrupt token fails here and the
        // decoder's message is returned with a 400.
        var decodeResult = _encryptionService.Decode<ImportDeactivationDTO>(request.OfflineToken);
        if (decodeResult.IsSuccess is false)
        {
            _logger.LogError("Import activation failed. " + decodeResult.ErrorMessage + ".");
            return ResultExtensions.CreateErrorResult("Import activation failed", HttpStatusCode.BadRequest, decodeResult.ErrorMessage);
        }

        var importRequest = decodeResult.Value;

        using var opScope = _logger.BeginScope("Operation: ImportDeactivationAsync");
        using var traceScope = _logger.BeginScope($"TraceId: {importRequest.LicenseId}");

        var cachedToken = await _licenseServiceRepo.GetCachedTokenAsync(importRequest.LicenseId);

        // No cached token means no export was made for this license, or its import already
        // finished and deleted the token.
        if (cachedToken == null)
        {
            _logger.LogError("Import removal failed. There is no pending import.");
            return ResultExtensions.CreateErrorResult("Import removal failed", HttpStatusCode.BadRequest, "There is no pending import");
        }

        // Both the time inside the token and the time the server cached it must be at most one day
        // old. Example: a token stamped 09:00 UTC is accepted until exactly 09:00 UTC the next day
        // and rejected after that.
        if (DateTime.UtcNow > importRequest.TimeStamp.AddDays(1) || DateTime.UtcNow > cachedToken.TimeStamp.AddDays(1))
        {
            _logger.LogError("Import removal failed. Token expired.");
            return ResultExtensions.CreateErrorResult("Import removal failed", HttpStatusCode.BadRequest, "Token expired");
        }

        // The cached token's Id is the TokenId written into the exported DTO, so this ties the
        // imported token to the one the server last cached for the license.
        if (cachedToken.Id != importRequest.TokenId)
        {
            _logger.LogError("Import removal failed. Make sure to import the latest token.");
            return ResultExtensions.CreateErrorResult("Import removal failed", HttpStatusCode.BadRequest, "Make sure to import the latest token");
        }

        // This is checked after the token checks, so a valid token for an unregistered license
        // still gets 400 and its cached token stays in place.
        var offlineRegistration = await _licenseServiceRepo.GetOfflineRegistrationIncludeLicenseAndFeatureConsumptionsAsync(importRequest.LicenseId);
        if (offlineRegistration is null)
        {
            _logger.LogError("Import removal failed - license is not registered.");
            return ResultExtensions.CreateErrorResult("Import removal failed", HttpStatusCode.BadRequest, "license is not registered");
        }

        // remove license with offline registration
        await _licenseServiceRepo.RemoveLicenseWithOfflineRegistrationsAsync(importRequest.LicenseId);
        // remove cached token
        await _licenseServiceRepo.RemoveCachedTokenAsync(cachedToken.Id);

        return ResultExtensions.CreateSuccessResult(new { }, HttpStatusCode.OK);
    }

    /// <summary>
    /// A cached token can be reused only if it exists, its TimeStamp plus one day has not passed,
    /// and it was cached for removal. A token for any other action is treated like an expired one.
    /// </summary>
    private bool IsCachedTokenValid(CachedToken? cachedToken)
    {
        if (cachedToken != null && DateTime.UtcNow <= cachedToken.TimeStamp.AddDays(1))
        {
            return cachedToken.Action == TokenActivationAction.Remove;
        }
        return false;
    }

    /// <summary>
    /// Builds the payload from the registration's license: total cached pages, pages per feature,
    /// cached pages per product, a new GUID as the token id and the current UTC time. The license
    /// is marked inactive before the token is encoded and cached, so it is already inactive when
    /// the caller receives the token, even if no import follows.
    /// </summary>
    private async Task<string> GenerateTokenForRemoval(ExportDeactivationRequest request, int licenseId, string systemId, OfflineRegistration offlineRegistration)
    {
        var exportDto = new ExportDeactivationDTO()
        {
            LicenseId = licenseId,
            LicenseKey = request.LicenseKey,
            SystemId = systemId,
            Timestamp = DateTime.UtcNow,
            CachedPagesConsumed = offlineRegistration.License.CachedPagesConsumed,
            TokenId = Guid.NewGuid().ToString(),
            FeatureConsumptionList = offlineRegistration.License.FeatureConsumptions.Select(fc => new FeatureConsumptionData
            {
                Feature = fc.Feature,
                Consumption = fc.PagesConsumed
            }).ToList(),
            ProductConsumptionList = offlineRegistration.License.Products.Select(p => new ProductConsumptionData
            {
                Product = p.Product,
                Consumption = p.CachedPagesConsumed
            }).ToList(),
        };
        // update the license as inactive
        await _licenseServiceRepo.UpdateLicenseAsync(offlineRegistration.License.Id, license => license.IsActive = false);

        // The encoded string is returned to the caller and also stored as the cached
        // EncryptedToken, which is what a repeat export within a day hands back.
        var offlineToken = _encryptionService.Encode(exportDto);

        await CreateCachedTokenAsync(licenseId, exportDto, offlineToken);

        return offlineToken;
    }

    /// <summary>
    /// Id and TimeStamp are copied from the DTO, so the values inside the encrypted token match the
    /// cached record that ImportDeactivationAsync compares against.
    /// </summary>
    private async Task CreateCachedTokenAsync(int licenseId, ExportDeactivationDTO exportDto, string offlineToken)
    {
        var cachedToken = new CachedToken
        {
            Id = exportDto.TokenId,
            Action = TokenActivationAction.Remove,
            LicenseId = licenseId,
            TimeStamp = exportDto.Timestamp,
            EncryptedToken = offlineToken
        };

        await _licenseServiceRepo.CreateCachedTokenAsync(cachedToken);
    }
}
