using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using ProxyLicensingService.LicensingAPI;
using ProxyLicensingService.LicensingAPI.Workers;
using Xunit;

namespace Security.Tests;

// The online gateway's timed sync, run once with the gateway's own services.
public class BackgroundSyncWorkerTests
{
    private sealed class Worker(IServiceProvider serviceProvider) : BackgroundSyncWorker(NullLogger<BackgroundService>.Instance, serviceProvider)
    {
        public void Tick() => DoWork(null);
    }

    [Fact]
    public void A_sync_that_fails_does_not_escape_the_timer_callback()
    {
        var dataDirectory = Path.Combine(Path.GetTempPath(), "gateway-" + Guid.NewGuid().ToString("N"));
        var configuration = new ConfigurationBuilder().AddInMemoryCollection([new KeyValuePair<string, string?>("DataDirectory", dataDirectory)]).Build();
        var services = new ServiceCollection().AddLogging();
        new Startup(null!, configuration).ConfigureServices(services);
        try
        {
            // The database has no tables yet (no migration ran), so the sync throws.
            using var provider = services.BuildServiceProvider();
            new Worker(provider).Tick();
        }
        finally
        {
            Directory.Delete(dataDirectory, recursive: true);
        }
    }
}
