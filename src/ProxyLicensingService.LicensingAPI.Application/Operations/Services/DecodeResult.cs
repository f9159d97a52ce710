/*
 * Outcome of decoding: a success flag with either the value or an error message.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Services
{
    public class DecodeResult<T>
    {
        public bool IsSuccess { get; set; }
        public T Value { get; set; }
        public string ErrorMessage { get; set; }
    }
}
