using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;

namespace ProxyLicensingService.LicensingAPI.Controllers.V1;

/// <summary>
/// Contains API endpoints for offline activation and deactivation operations.
/// </summary>
[Route("api/v1")]
[ApiController]
public class OfflineController : BaseApiController
{
    private readonly ILogger<OfflineController> _logger;
    private readonly IOfflineActivationService _offlineActivationService;
    private readonly IOfflineDeactivationService _offlineDeactivationService;

    public OfflineController(
        ILogger<OfflineController> logger,
        IOfflineActivationService offlineActivationService,
        IOfflineDeactivationService offlineDeactivationService)
    {
        _logger = logger;
        _offlineActivationService = offlineActivationService;
        _offlineDeactivationService = offlineDeactivationService;
    }

    /// <summary>
    /// Export an activation request for offline activation. 
    /// This endpoint generates a signed request token that needs to be sent to the central licensing service.
    /// Requires given X-Session-Token.
    /// </summary>
    [HttpPost]
    [Route("licenses/export-activation", Name = nameof(ExportActivationRequest))]
    [ProducesResponseType(200, Type = typeof(ExportActivationResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> ExportActivationRequest(
        [FromBody] ExportActivationRequest request)
    {
        // Export is the first half of an offline exchange. The returned token is carried to the
        // central licensing service outside this API, and its signed answer comes back through
        // ImportActivationResponse.
        var result = await _offlineActivationService.ExportActivationAsync(request);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Import an activation response for offline activation. 
    /// This endpoint processes the signed response token received from the central licensing service.
    /// Requires given X-Session-Token.
    /// </summary>
    [HttpPost]
    [Route("licenses/import-activation", Name = nameof(ImportActivationResponse))]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> ImportActivationResponse(
        [FromBody] ImportActivationRequest request)
    {
        // No body type is declared for 200, so callers should treat the status code as the
        // outcome. Whatever body there is comes from ResponseFromResult.
        var result = await _offlineActivationService.ImportActivationAsync(request);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Export a deactivation request for offline deactivation. 
    /// This endpoint generates a signed request token that needs to be sent to the central licensing service.
    /// Requires given X-Session-Token.
    /// </summary>
    [HttpPost]
    [Route("licenses/export-deactivation", Name = nameof(ExportDeactivationRequest))]
    [ProducesResponseType(200, Type = typeof(ExportDeactivationResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> ExportDeactivationRequest(
        [FromBody] ExportDeactivationRequest request)
    {
        // This is the same export pattern as activation, but handled by the deactivation service.
        // This controller keeps no state between an export and its matching import.
        var result = await _offlineDeactivationService.ExportDeactivationAsync(request);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Import a deactivation response for offline deactivation. 
    /// This endpoint processes the signed response token received from the central licensing service.
    /// Requires given X-Session-Token.
    /// </summary>
    [HttpPost]
    [Route("licenses/import-deactivation", Name = nameof(ImportDeactivationResponse))]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> ImportDeactivationResponse(
        [FromBody] ImportDeactivationRequest request)
    {
        // The imported token is passed to the deactivation service unchanged. Any checking of its
        // signature or contents, and the choice between 400, 404 and 500, comes from the returned
        // result.
        var result = await _offlineDeactivationService.ImportDeactivationAsync(request);
        return ResponseFromResult(result);
    }
}
