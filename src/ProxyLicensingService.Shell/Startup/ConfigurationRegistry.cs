using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using ProxyLicensingService.Shell.Startup.Options;
using System;
using System.IO;

namespace ProxyLicensingService.Shell.Startup;

public static class ConfigurationRegistry
{
    public static void RegisterOptions(this IServiceCollection services, IConfiguration configuration)
    {
        // Binds the whole configuration root, not a named section, onto AppSettingsOptions.
        services.Configure<AppSettingsOptions>(configuration);
    }

    /// <summary>
    /// Centralizes configuration path resolution so service, CLI, and menu
    /// all read/write the same appsettings.json.
    /// Priority:
    ///  1. SNAP_DATA environment variable → $SNAP_DATA/appsettings.json
    ///  2. Windows: installation directory (next to executable)
    ///  3. Fallback: AppContext.BaseDirectory
    /// </summary>
    public static string GetConfigFilePath()
    {
        var snapData = Environment.GetEnvironmentVariable("SNAP_DATA");
        if (!string.IsNullOrEmpty(snapData))
        {
            // Returned without an existence check, so under a snap the file may be created here.
            return Path.Combine(snapData, "appsettings.json");
        }

        // Windows: exe is installed in the service directory (sc create points to exe path)
        var exeDir = Path.GetDirectoryName(Environment.ProcessPath) ?? string.Empty;
        var configFile = Path.Combine(exeDir, "appsettings.json");
        if (File.Exists(configFile))
        {
            return configFile;
        }

        // Last resort: base directory
        return Path.Combine(AppContext.BaseDirectory, "appsettings.json");
    }
}
