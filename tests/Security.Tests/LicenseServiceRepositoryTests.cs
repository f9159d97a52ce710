/*
 * Builds the gateway's service container over a fresh temporary data directory and runs its
 * database initialization. It then resolves the repository from a scope, stores one cached token,
 * and checks that the first removal succeeds while a repeat reports false.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.StartupExtensions;
using Xunit;

namespace Security.Tests;

// The gateway's repository, with the gateway's own services on a migrated database.
public class LicenseServiceRepositoryTests
{
    [Fact]
    public async Task Removing_a_cached_token_that_is_no_longer_stored_returns_false()
    {
        // A unique folder per run keeps this database apart from other tests and earlier runs.
        var dataDirectory = Path.Combine(Path.GetTempPath(), "gateway-" + Guid.NewGuid().ToString("N"));
        try
        {
            using var provider = TestHosts.GatewayServices(dataDirectory).BuildServiceProvider();
            // Initialization runs before the scope is created, so the repository's first call
            // finds its storage set up.
            new ApplicationBuilder(provider).InitializeLicenseServiceDatabase();
            using var scope = provider.CreateScope();
            var repository = scope.ServiceProvider.GetRequiredService<ILicenseServiceRepository>();
            var token = await repository.CreateCachedTokenAsync(new CachedToken { Id = "token-1", TimeStamp = DateTime.UtcNow, Action = TokenActivationAction.Remove, EncryptedToken = "x", LicenseId = 1042 });

            Assert.True(await repository.RemoveCachedTokenAsync(token.Id));
            // The token is already gone, so the second removal must return false rather than
            // throw.
            Assert.False(await repository.RemoveCachedTokenAsync(token.Id));
        }
        finally
        {
            // The provider and scope are declared inside the try block, so they are disposed
            // before this delete runs.
            Directory.Delete(dataDirectory, recursive: true);
        }
    }
}
