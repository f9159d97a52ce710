/*
 * Settings bound from configuration: the local service port and the mode flag.
 */
namespace ProxyLicensingService.CLI.Startup.Options;

public class AppSettingsOptions
{
    public string LicensingServicePortNumber { get; set; }
    
    /// <summary>
    /// Defaults to false, so when the key is absent every command treats the service as online.
    /// </summary>
    public bool IsOfflineMode { get; set; }
}
