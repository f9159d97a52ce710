/*
 * Reports the service lifecycle to the remote licensing API. On start it sends a Starting event;
 * on stop it first runs a full sync and then sends a Stopping event. Each remote call builds its
 * own scope and client from the system ID and a fresh token. Failures are only logged, so they
 * block neither start nor stop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using TalvoDor.Client.Autogeneration;
using LicensingService.Shared.Utils;
using Microsoft.Extensions.DependencyInjection;
using PlatformInfo = LicensingService.Shared.Utils.Utils.PlatformInfo;

namespace ProxyLicensingService.LicensingAPI.Workers
{
    public class ShutdownService : IHostedService
    {
        private readonly ILogger<ShutdownService> _logger;
        private readonly IServiceProvider _serviceProvider;
        private readonly ISystemIdProvider _systemIdProvider;

        public ShutdownService(ILogger<ShutdownService> logger, IServiceProvider serviceProvider, ISystemIdProvider systemIdProvider)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
            _systemIdProvider = systemIdProvider;
        }

         public async Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Service starting");
            try{
                // The host awaits this before it continues starting, so a slow remote call delays
                // startup; errors are swallowed with a warning.
                await SendEventAsync(LgsLifecycleEventType.Starting);
            }catch(Exception){
                _logger.LogWarning("Error during startup event sending");
            }
            await Task.CompletedTask;
        }

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Service shutdown");
            

            try {
                // Both calls share one try, so if the sync throws, the Stopping event is not sent.
                await SyncAllAsync();
                await SendEventAsync(LgsLifecycleEventType.Stopping);
            }catch(Exception ex){
                _logger.LogWarning(ex, "Error during shutdown event sending");
            }
            await Task.CompletedTask;
        }

        private async Task SyncAllAsync()
        {
            using (var scope = _serviceProvider.CreateScope())
            {
                var syncService = scope.ServiceProvider.GetRequiredService<ISyncService>();
                await syncService.SyncAllSingleCallAsync();
            }
        }

        private async Task SendEventAsync(LgsLifecycleEventType eventType) {
            using(var scope = _serviceProvider.CreateScope()) {
                var licenseAPIClientFactory = scope.ServiceProvider.GetRequiredService<ILicenseAPIClientFactory>();
                var tokenService = scope.ServiceProvider.GetRequiredService<ITokenService>();
                var systemId = await _systemIdProvider.GetSystemIdAsync();
                // A new random token is created for every event.
                var token = tokenService.CreateRandomToken(20);
                var client = licenseAPIClientFactory.CreateLicensingServiceClient(systemId, token, -100);
                // The request carries the event type and platform details: whether the service
                // runs in Docker or as a snap, the OS version and the service version.
                await client.SendEventAsync( new SendEventRequest {
                    LgsInstanceEventType = eventType,
                    IsDocker = PlatformInfo.IsDocker(),
                    IsSnap = PlatformInfo.IsSnap(),
                    LgsOperatingSystem = PlatformInfo.GetOsVersion(),
                    LgsVersion = PlatformInfo.Version()
                });
            }
        }
    }
}
