/*
 * Process-wide settings held in static properties that any caller can read or change; the
 * initializers apply until something assigns new values.
 */
namespace ProxyLicensingService.LicensingAPI.Application.Shared;

public static class Config
{
    public static bool IsOfflineMode { get; set; }
    public static string OnlineLicensingServiceURL { get; set; }
    public static int TransactionMaxRetryCount { get; set; } = 5;
    public static int TransactionRetryInterval { get; set; } = 50;
    public static string DefaultLicenseKey { get; set; } = "1-LGS0-DFLT";
}
