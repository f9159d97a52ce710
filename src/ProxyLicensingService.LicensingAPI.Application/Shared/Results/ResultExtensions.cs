/*
 * Builds Result values: either a success wrapper around any object, or an ApiErrorResponse whose
 * Status repeats the HTTP status code as an integer.
 */
using FluentValidation.Results;
using System.Linq;
using System.Net;

namespace ProxyLicensingService.LicensingAPI.Application.Shared.Results;

public static class ResultExtensions
{
    public static Result CreateSuccessResult(object resultObject, HttpStatusCode statusCode)
    {
        return new Result { StatusCode = statusCode, ResultObject = resultObject };
    }

    /// <summary>
    /// Detail and Code are optional, and Errors stays null for these general errors.
    /// </summary>
    public static Result CreateErrorResult(string title, HttpStatusCode status, string detail = null, string code = null)
    {
        return new Result
        {
            StatusCode = status,
            ResultObject = new ApiErrorResponse { Status = (int)status, Title = title, Detail = detail, Code = code }
        };
    }

    public static Result InvalidParametersResult(string title, ValidationResult validationResult)
    {
        // Groups FluentValidation failures by property, so a field that fails two rules gets both
        // messages in one array, e.g. "Email" mapped to "required" and "invalid format".
        var errors = validationResult.Errors
            .GroupBy(e => e.PropertyName)
            .ToDictionary(g => g.Key, g => g.Select(e => e.ErrorMessage).ToArray());

        return new Result
        {
            StatusCode = HttpStatusCode.BadRequest,
            ResultObject = new ApiErrorResponse { Status = (int)HttpStatusCode.BadRequest, Title = title, Errors = errors }
        };
    }
}
