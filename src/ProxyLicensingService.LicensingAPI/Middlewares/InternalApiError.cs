/*
 * Serializes an ApiErrorResponse to indented JSON with null properties left out;
 * ExceptionHandlerMiddleware writes its error body with it.
 */
using ProxyLicensingService.LicensingAPI.Application.Shared.Results;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ProxyLicensingService.LicensingAPI.Middlewares;
public static class InternalApiErrorExtensions
{
  public static string ToJson(this ApiErrorResponse response) 
  {
    var options = new JsonSerializerOptions
    {
      WriteIndented = true,
      DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    return JsonSerializer.Serialize(response, options);
  }
}
