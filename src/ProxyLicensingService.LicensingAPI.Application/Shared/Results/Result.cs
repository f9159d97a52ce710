/*
 * Pairs an HTTP status code with the object returned as the response body.
 */
using System.Net;

namespace ProxyLicensingService.LicensingAPI.Application.Shared.Results;

public class Result
{
    public HttpStatusCode StatusCode { get; set; }
    public object ResultObject { get; set; }
}
