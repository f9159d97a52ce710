/*
 * Starts the service. It first pins the working directory to the executable's folder, so the
 * relative settings file and the content root resolve there. It then hands the Startup type to the
 * shared host entry, together with an extra step. That step enables running as a Windows service
 * and, unless IsOfflineMode is true in the host configuration, registers the periodic sync worker
 * and the lifecycle event service.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using LicensingService.Shared.Utils;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Authentication;
using ProxyLicensingService.LicensingAPI.Middlewares;
using ProxyLicensingService.LicensingAPI.StartupExtensions;
using ProxyLicensingService.LicensingAPI.Workers;

namespace ProxyLicensingService.LicensingAPI
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Try to resolve paths inside the Snap folder even when run via systemd or DBUS
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            return ProxyLicensingServiceProgram.MainEntry<Startup>(args, (builder) => {
                builder.UseWindowsService();
                builder.ConfigureServices((ctx, services) => {
                    // A missing IsOfflineMode key reads as false, so both workers are registered
                    // by default.
                    var isOfflineMode = ctx.Configuration.GetValue<bool>("IsOfflineMode");
                    if(!isOfflineMode)
                    {
                        services.AddHostedService<BackgroundSyncWorker>();
                        services.AddHostedService<ShutdownService>();
                    }
                });
            });
        }
    }
}
