/*
 * Gives API controllers a helper that sends a Result's ResultObject as the body under that
 * Result's status code.
 */
using Microsoft.AspNetCore.Mvc;
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;

namespace ProxyLicensingService.LicensingAPI.Controllers.V1;

public class BaseApiController : ControllerBase
{
    protected IActionResult ResponseFromResult(Result result)
    {
        return StatusCode((int) result.StatusCode, result.ResultObject);
    }
}
