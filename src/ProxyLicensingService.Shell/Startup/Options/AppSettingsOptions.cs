/*
 * Settings bound from configuration, plus a process-wide online licensing address assigned during
 * startup.
 */
using System.Collections.Generic;

namespace ProxyLicensingService.Shell.Startup.Options;

public class AppSettingsOptions
{
    public string LicensingServicePortNumber { get; set; }
    public List<string> Endpoints { get; set; } = new();
    public bool IsOfflineMode { get; set; }
}

public static class Config
{
    public static string OnlineLicensingServiceURL { get; set; }
}
