/*
 * Models one key-value setting pair.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models
{
    public class SystemSetting
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
