using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using ProxyLicensingService.LicensingAPI.Workers;
using Xunit;

namespace Security.Tests;

// The online gateway's timed sync, run once with the gateway's own services.
public class BackgroundSyncWorkerTests
{
    /// <summary>
    /// This subclass exists only to reach the protected DoWork that the timer invokes.
    /// </summary>
    private sealed class Worker(IServiceProvider serviceProvider) : BackgroundSyncWorker(NullLogger<BackgroundService>.Instance, serviceProvider)
    {
        public void Tick() => DoWork(null);
    }

    [Fact]
    public void A_sync_that_fails_does_not_escape_the_timer_callback()
    {
        var dataDirectory = Path.Combine(Path.GetTempPath(), "gateway-" + Guid.NewGuid().ToString("N"));
        try
        {
            // The database has no tables yet (no migration ran), so the sync throws.
            using var provider = TestHosts.GatewayServices(dataDirectory).BuildServiceProvider();
            // Passes only if DoWork keeps the sync's exception inside the callback.
            new Worker(provider).Tick();
        }
        finally
        {
            // The provider is disposed at the end of the try block, before this delete runs.
            Directory.Delete(dataDirectory, recursive: true);
        }
    }
}
