/*
 * Builds and runs the web host that the entry point uses. Settings come from appsettings.json,
 * taken from under SNAP_DATA when that variable is set, plus environment variables. Logging goes
 * only through Serilog, to the console and to a daily-rolling file. A second configuration, read
 * before the host exists, fixes the remote licensing URL and the offline flag in static Config.
 * Kestrel listens on a plain HTTP port, and also on an HTTPS port when PEM files and a port are
 * configured. The caller's callback gets the builder last, just before it is built and run on the
 * calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using LicensingService.Shared.Utils;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Talvodor.DeveloperPlatform.Bootstrap;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using ProxyLicensingService.LicensingAPI.Authentication;
using ProxyLicensingService.LicensingAPI.Middlewares;
using ProxyLicensingService.LicensingAPI.StartupExtensions;
using ProxyLicensingService.LicensingAPI.Workers;
using Serilog;
using Serilog.Events;

using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ProxyLicensingService.LicensingAPI
{
    public static class ProxyLicensingServiceProgram
    {
        /// <summary>
        /// Main Entry to run the service.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <param name="addHostBuilderConfig">Extends the <see cref="IHostBuilder" />.</param>
        /// <returns>Process exit code.</returns>
        public static int MainEntry<TStartup>(string[] args, Action<IHostBuilder> addHostBuilderConfig = null)
            where TStartup : LicensingServiceStartup
        {
            // Run blocks until the host shuts down, so 0 is returned only after a shutdown that
            // did not throw; an exception from building or running escapes to the caller.
            CreateHostBuilder<TStartup>(args, addHostBuilderConfig);
            return 0;
        }

        /// <summary>
        /// Create the Host Builder.
        /// </summary>
        /// <param name="args">Arguments passed to the host builder.</param>
        /// <param name="addHostBuilderConfig">Configuration to extend the <see cref="IHostBuilder" />.</param>
        private static void CreateHostBuilder<TStartup>(string[] args, Action<IHostBuilder> addHostBuilderConfig)
            where TStartup : LicensingServiceStartup
        {
            // A relative path resolves against the current directory that Main pins to the
            // executable folder; with SNAP_DATA=/var/snap/x it becomes
            // /var/snap/x/appsettings.json.
            string configFile = "appsettings.json";
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SNAP_DATA")))
            {
                configFile = $"{Environment.GetEnvironmentVariable("SNAP_DATA")}/appsettings.json";
            }
            string logFilePath = null;

            // These sources come after the defaults, so environment variables override the JSON
            // file; optional:false makes startup fail when the file is missing.
            var builder = Host.CreateDefaultBuilder(args).ConfigureAppConfiguration((hostingContext, o) =>
            {
                o.AddJsonFile(configFile, optional: false, reloadOnChange: true); 
                o.AddEnvironmentVariables();
            })
            .ConfigureLogging(logging =>
                {
                    // Removing the built-in providers, together with writeToProviders:false below,
                    // leaves Serilog as the only log output.
                    logging.ClearProviders();
                })
            .UseSerilog((context, services, configuration) =>
            {

                var logTemplate = "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] {Scope} {Message} {NewLine}{Exception}";
                //Minimum Log-Level for the combination of Serilog + Microsoft.Logging; framework logs up to this level are filtered out afterwards.
                var minimumLevel = LogEventLevel.Information;

                // The console sink takes enrichers registered in services plus LogContext scopes,
                // and tags every event with ApplicationName from configuration.
                configuration.ReadFrom.Services(services).Enrich
                  .FromLogContext()
                  .Enrich.WithProperty("ApplicationName", context.Configuration["ApplicationName"])
                  .WriteTo.Console(restrictedToMinimumLevel: minimumLevel, outputTemplate: logTemplate);

                // An empty or missing LogFilePath falls back to Logs\lgs.log under the common
                // application data folder, and that folder is created if needed.
                logFilePath = context.Configuration["LogFilePath"];
                if(string.IsNullOrEmpty(logFilePath))
                {
                    var root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    root = Path.Combine(root, "Talvodor");
                    root = Path.Combine(root, "Licensing Gateway Service");
                    root = Path.Combine(root, "Logs");
                    if(!Directory.Exists(root)) {
                        //Create Log folder if it not exists
                        Directory.CreateDirectory(root);
                    }
                    logFilePath = Path.Combine(root, "lgs.log");
                }
                int logRetentionDays;
                // A missing or non-numeric LogRetentionDays gives 5; rolled files older than that
                // span are deleted.
                if(!int.TryParse(context.Configuration["LogRetentionDays"], out logRetentionDays)) {
                    // Retain log files for 5 days
                    logRetentionDays = 5;
                }
                if(!string.IsNullOrEmpty(logFilePath)) {
                    // Files roll each day and also when the size limit is hit; buffered output is
                    // flushed every 5 seconds, so the file may lag the console by up to that long.
                    configuration.WriteTo.File(logFilePath, 
                        restrictedToMinimumLevel: minimumLevel, 
                        outputTemplate: logTemplate, 
                        rollOnFileSizeLimit: true, 
                        flushToDiskInterval: TimeSpan.FromSeconds(5), 
                        rollingInterval: RollingInterval.Day,
                        retainedFileTimeLimit: TimeSpan.FromDays(logRetentionDays));
                }

                //Exclude Aspnet and EF Logs 
                configuration.Filter.ByExcluding(le => ShouldExcludeEvent(le, (LogLevel)Enum.Parse(typeof(LogLevel), minimumLevel.ToString())));
                

            }, writeToProviders:false, preserveStaticLogger:true);

            // A separate configuration is built because the values below are needed before the
            // host exists; it also reads command-line arguments and user secrets, and environment
            // variables, added last, win over every other source.
            var config = new ConfigurationBuilder()
            .SetBasePath(Directory.GetCurrentDirectory())
            .AddJsonFile(configFile, optional: false, reloadOnChange: true)
            .AddCommandLine(args)
            .AddUserSecrets<Startup>(optional: true, reloadOnChange: true)
            .AddEnvironmentVariables()
            .Build();

            //Set static parameters which will be configured on app start and should not change in the runtime.
            if(!string.IsNullOrEmpty(config.GetValue<string>("OnlineLicensingServiceURL")))
            {
                // An explicit URL wins; otherwise UseStagingConfig=true picks the staging
                // endpoint, and anything else picks the production one.
                Config.OnlineLicensingServiceURL = config.GetValue<string>("OnlineLicensingServiceURL");
            }else if(config.GetSection("UseStagingConfig").Exists() && config.GetValue<bool>("UseStagingConfig"))
            {
                Config.OnlineLicensingServiceURL = "https://licensing.vendor-staging.example/";
            }else
            {
                Config.OnlineLicensingServiceURL = "https://licensing.vendor.example/";
            }

            // Read once at startup; later edits to the file reload the configuration but do not
            // update this static value.
            Config.IsOfflineMode = config.GetSection("IsOfflineMode").Exists() && config.GetValue<bool>("IsOfflineMode");

            builder.ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder
                .ConfigureKestrel((context, serverOptions) =>
                {
                    // Bind to insecure host.
                    serverOptions.AllowAlternateSchemes = true;
                    // int.Parse throws if LicensingServicePortNumber is missing or not a number,
                    // which stops startup; this port serves plain HTTP on every interface.
                    serverOptions.ListenAnyIP(int.Parse(config.GetValue<string>("LicensingServicePortNumber")));

                    var certPath = config.GetValue<string>("CertPemFile");
                    var certKey = config.GetValue<string>("CertKeyFile");
                    // HTTPS is added only when both PEM files exist and an HTTPS port is
                    // configured; otherwise the service stays HTTP-only without any message.
                    if (File.Exists(certPath) && File.Exists(certKey) && config.GetSection("LicensingServiceHTTPSPortNumber").Exists())
                    {
                        // Bind to secure https host.
                        serverOptions.ConfigureHttpsDefaults(adapterOptions =>
                        {
                            // The certificate is set as the HTTPS default, so the UseHttps() call
                            // below picks it up without naming it again.
                            adapterOptions.ServerCertificate = CreateCertFromPemFile(certPath, certKey);
                        });
                        serverOptions.ListenAnyIP(int.Parse(config.GetValue<string>("LicensingServiceHTTPSPortNumber")), listenOptions =>
                        {
                            listenOptions.UseHttps(); // use https://
                        });
                    }

                })
                .UseContentRoot(Directory.GetCurrentDirectory())
                .UseStartup<TStartup>(); 
            });

            // Add extended configuration action
            addHostBuilderConfig?.Invoke(builder);

            // Build and run the host
            builder.Build().Run();
        }

        // Create the certificate from pem files cross - plattform and not just windows
        private static X509Certificate2 CreateCertFromPemFile(string certPath, string keyPath)
    {
        // On Windows the PEM-loaded key is round-tripped through a PFX export and reimport,
        // because the TLS stack there does not accept the ephemeral key that PEM loading produces;
        // other platforms use the PEM result directly.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Ensure the certificate is created in a way that supports private key operations on Windows
            using (var certWithKey = X509Certificate2.CreateFromPemFile(certPath, keyPath))
            {
                // The using block disposes the temporary certificate; only the reimported copy is
                // returned.
                return new X509Certificate2(certWithKey.Export(X509ContentType.Pfx));
            }
        }
        else
        {
            return X509Certificate2.CreateFromPemFile(certPath, keyPath);
        }
    }

        /// <summary>
        /// Events above Information are always kept. At Information and below, an event is dropped
        /// when it has no scalar SourceContext or when its SourceContext contains any of the four
        /// listed names. The numeric cast works because the Serilog and Microsoft level enums share
        /// the same order from 0 to 5. Example: an Information event from
        /// Microsoft.AspNetCore.Routing is dropped, a Warning from it is kept, and an Information
        /// event from ProxyLicensingService.LicensingAPI.Workers.ShutdownService is kept.
        /// </summary>
        private static bool ShouldExcludeEvent(LogEvent logEvent, LogLevel minimumLevel)
        {
            // If the event level is above the configured minimum level, keep it.
            if((LogLevel)logEvent.Level > minimumLevel) {
                return false;
            }

            //If Source context is missing, remove it
            if(logEvent.Properties.GetValueOrDefault("SourceContext") is not ScalarValue)
            {
                return true;
            }


            // If Log is from Asp, EF, Dev Platform, or Std. Net, exclude the Event
            var sourceContext = (ScalarValue) (logEvent.Properties.GetValueOrDefault("SourceContext"));
            return ContainsString(sourceContext, "Microsoft.EntityFrameworkCore") 
            || ContainsString(sourceContext, "Microsoft.AspNetCore")  
            || ContainsString(sourceContext, "Talvodor.DeveloperPlatform.Bootstrap")
            || ContainsString(sourceContext, "System");
        }

        private static bool ContainsString(ScalarValue sourceContext, string value)
        {
            // A null value compares as false, so it never causes exclusion here; Contains is
            // ordinal and case-sensitive.
            return sourceContext.Value?.ToString()?.Contains(value) == true;
        }
    }
}
