/*
 * Error body sent to API callers; Errors maps each property name to its validation messages and is
 * otherwise left null.
 */
using System.Collections.Generic;

namespace ProxyLicensingService.LicensingAPI.Application.Shared.Results;

public class ApiErrorResponse
{
    public int Status { get; set; }
    public string Title { get; set; }
    public string Detail { get; set; }
    public string Code { get; set; }
    public Dictionary<string, string[]> Errors { get; set; }
}
