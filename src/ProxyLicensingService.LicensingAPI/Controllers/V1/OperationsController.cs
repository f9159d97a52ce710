using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;

namespace ProxyLicensingService.LicensingAPI.Controllers.V1;

/// <summary>
/// Contains API endpoints for license operations.
/// </summary>
[Route("api/v1")]
[ApiController]
public class OperationsController : BaseApiController
{
    private readonly ILogger<OperationsController> _logger;
    private readonly IConsumptionService _consumptionService;
    private readonly IValidationService _validationService;
    private readonly IRegistrationService _registrationService;
    private readonly ISyncService _syncService;
    private readonly IListService _listService;
    private readonly IStatusService _statusService;

    public OperationsController(ILogger<OperationsController> logger,
        IConsumptionService consumptionService,
        IValidationService validationService,
        IRegistrationService registrationService,
        ISyncService syncService,
        IListService listService,
        IStatusService statusService)
    {
        _logger = logger;
        _consumptionService = consumptionService;
        _validationService = validationService;
        _registrationService = registrationService;
        _syncService = syncService;
        _listService = listService;
        _statusService = statusService;
    }

    /// <summary>
    /// Get information about a license. Requires given X-Session-Token.
    /// </summary>
    [Authorize]
    [HttpGet]
    [Route("licenses/{licenseId}/validate")]
    [ProducesResponseType(200, Type = typeof(ValidationResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> Validate(int licenseId)
    {
        // licenseId is bound from the route as an int. With [ApiController], a non-numeric segment
        // fails model binding and returns 400 before this line runs.
        var result = await _validationService.Validate(licenseId);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Consume a license. Requires given X-Session-Token.
    /// </summary>
    [Authorize]
    [HttpPost]
    [Route("licenses/{licenseId}/consume")]
    [ProducesResponseType(200, Type = typeof(ConsumeResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> Consume([FromRoute] int licenseId, [FromBody] ConsumeRequest consume)
    {
        // The route value overwrites any LicenseId sent in the body, so the URL alone decides
        // which license is consumed. A different value in the body is ignored.
        consume.LicenseId = licenseId;
        var result = await _consumptionService.Consume(consume);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Register (activate) a license by adding it in the local service version
    /// if the correct number is given.
    /// </summary>
    [HttpPost]
    [Route("licenses/add")]
    [ProducesResponseType(200, Type = typeof(AddLicenseResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> Add([FromBody] AddLicenseRequest request)
    {
        // Adding works only on the local service. Whether the given number is accepted is decided
        // inside the registration service and reported through the result.
        var result = await _registrationService.AddLicenseAsync(request);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Un-register (deactivate) a license by removing it from the local service version. 
    /// The license will remain valid on the central licensing, and therefore can be registered again.
    /// </summary>
    [HttpPost]
    [Route("licenses/remove")]
    [ProducesResponseType(200, Type = typeof(RemoveLicenseResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> Remove([FromBody] RemoveLicenseRequest request)
    {
        // Removal affects only the local registration. A removed license can later be added again
        // through the add route.
        var result = await _registrationService.RemoveLicenseAsync(request);
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Un-register (deactivate) all licenses on the server by removing them 
    /// from the local service version.
    /// </summary>
    [HttpPost]
    [Route("licenses/remove-all")]
    [ProducesResponseType(200, Type = typeof(RemoveAllLicensesResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> RemoveAll()
    {
        // There is no request body. The call applies to every license registered locally, and with
        // none registered the outcome depends on the service result.
        var result = await _registrationService.RemoveAllLicensesAsync();
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Synchronize all licenses registered in the local service version in a single call.
    /// </summary>
    [HttpPost]
    [Route("licenses/sync")]
    [ProducesResponseType(200, Type = typeof(SyncResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> Sync()
    {
        // All registered licenses are synchronized in one call rather than one request per
        // license, so a single result covers the whole set.
        var result = await _syncService.SyncAllSingleCallAsync();
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Get information about all licenses that are registered (activated) in the local service version.
    /// </summary>
    [HttpPost]
    [Route("licenses/list")]
    [ProducesResponseType(200, Type = typeof(IEnumerable<ListResponse>))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> List()
    {
        var result = await _listService.ListAllLicensesAsync();
        return ResponseFromResult(result);
    }

    /// <summary>
    /// Get information about the status of the local service version.
    /// If it is online or offline, and how many licenses are currently registered.
    /// </summary>
    [HttpPost]
    [Route("licenses/status")]
    [ProducesResponseType(200, Type = typeof(StatusResponse))]
    [ProducesResponseType(400, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(404, Type = typeof(ApiErrorResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public async Task<IActionResult> Status()
    {
        var result = await _statusService.GetStatusAsync();
        return ResponseFromResult(result);
    }


    /// <summary>
    /// Get the version of the local service version.
    /// </summary>
    [HttpGet]
    [Route("version")]
    [ProducesResponseType(200, Type = typeof(VersionResponse))]
    [ProducesResponseType(500, Type = typeof(ApiErrorResponse))]
    [ProducesDefaultResponseType(typeof(ApiErrorResponse))]
    public IActionResult GetVersion()
    {
        try
        {
            // The executing assembly here is this API assembly. The reported value is its assembly
            // version, not a file or informational version.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // AssemblyName.Version can be null. The fallback text keeps the normal 200 response
            // shape instead of turning a missing version into an error.
            var version = assembly.GetName().Version?.ToString() ?? "Version not found";
            return Ok(new VersionResponse { Version = version });
        }
        catch (Exception ex)
        {
            // Any failure while reading assembly metadata becomes a 500 with the exception message
            // as Detail, matching the declared ApiErrorResponse type.
            return StatusCode(500, new ApiErrorResponse { Title = "Failed to retrieve version.", Detail = ex.Message });
        }
    }
}
