/*
 * Sets up the SQLite store: picks system-id and password providers by whether the process runs in
 * a container, makes sure the data directory exists, and registers a scoped SqLiteDbContext on
 * pls.db in that directory. Each scope builds its connection string with a password from
 * IPasswordGenerator, and BaseDbContext resolves to that same scoped instance.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Infrastructure.Context;
using ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services;
using System;
using System.IO;

namespace ProxyLicensingService.LicensingAPI.StartupExtensions;

public static class PersistenceServices
{
  public static void AddAndConfigurePersistence(this IServiceCollection services, IConfiguration configuration)
  {
    var isRunningInContainer = Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER")?.ToLowerInvariant() == "true";

    var dataDirectory = ResolveDataDirectory(configuration, isRunningInContainer);

    if (isRunningInContainer)
    {
      services.AddSingleton<IPasswordGenerator, ContainerPasswordGenerator>();
      services.AddSingleton<ISystemIdProvider, ContainerSystemIdProvider>();
    }
    else
    {
      // SystemInfoProvider is registered once per interface, so each interface gets its own
      // singleton instance.
      services.AddSingleton<ISystemIdProvider, SystemInfoProvider>();
      services.AddSingleton<IPasswordGenerator, SystemInfoProvider>();
    }

    if (!Directory.Exists(dataDirectory))
    {
      Directory.CreateDirectory(dataDirectory);
    }

    var datasource = Path.Combine(dataDirectory, "pls.db");

    services.AddDbContext<SqLiteDbContext>((p, o) =>
    {
      var passwordGenerator = p.GetRequiredService<IPasswordGenerator>();
      // ReadWriteCreate lets SQLite create pls.db on first open; the password is generated per
      // scope because the options are scoped.
      var connectionString = new SqliteConnectionStringBuilder($"DataSource={datasource}")
      {
        Mode = SqliteOpenMode.ReadWriteCreate,
        Password = passwordGenerator.GeneratePassword()
      }.ToString();

      o.UseSqlite(connectionString);
    },
    ServiceLifetime.Scoped,
    ServiceLifetime.Scoped);

    services.AddScoped<BaseDbContext>(sp => sp.GetRequiredService<SqLiteDbContext>());
  }

  /// <summary>
  /// A non-blank DataDirectory setting always wins; without it a container start fails, while
  /// elsewhere a folder under the common application data path is used.
  /// </summary>
  public static string ResolveDataDirectory(IConfiguration configuration, bool isRunningInContainer)
  {
    var dataDirectory = configuration["DataDirectory"];

    if (!string.IsNullOrWhiteSpace(dataDirectory))
    {
      return dataDirectory;
    }

    if (isRunningInContainer)
    {
      throw new ArgumentException("DataDirectory configuration is missing.");
    }

    return Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "ExampleVendor",
        "Licensing Gateway Service");
  }
}
