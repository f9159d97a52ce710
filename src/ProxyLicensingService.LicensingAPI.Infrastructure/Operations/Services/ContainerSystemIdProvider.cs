/*
 * Supplies a system identifier that is read from the SystemSettings row keyed "SystemId" in
 * BaseDbContext, or created as a random GUID and saved there when no row exists. GetSystemIdAsync
 * caches the value in a field and checks it both before and after taking a one-slot semaphore, so
 * concurrent first callers cause only one database lookup. Each lookup opens its own DI scope to
 * obtain the context. Failures are logged and rethrown, and Dispose frees the semaphore.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Infrastructure.Context;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services;

public sealed class ContainerSystemIdProvider : ISystemIdProvider, IDisposable
{
    private const string SystemIdKey = "SystemId";

    private readonly ILogger<ContainerSystemIdProvider> _logger;
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Initial and maximum count of 1 make this an async lock: WaitAsync lets only one caller at a
    /// time run the lookup, without blocking a thread.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    /// <summary>
    /// Volatile so the unlocked fast-path read sees a value written by another thread inside the
    /// lock.
    /// </summary>
    private volatile string? _cachedSystemId;

    public ContainerSystemIdProvider(
        ILogger<ContainerSystemIdProvider> logger,
        IServiceProvider serviceProvider)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
    }

    public async Task<string> GetSystemIdAsync()
    {
        // Fast path: already resolved this process lifetime.
        if (_cachedSystemId is not null)
            return _cachedSystemId;

        await _semaphore.WaitAsync();
        try
        {
            // Re-check inside the lock to avoid a redundant DB round-trip.
            if (_cachedSystemId is not null)
                return _cachedSystemId;

            // The container stores the SystemId in its own SQLite DB.
            using IServiceScope scope = _serviceProvider.CreateScope();
            // Resolved from a new scope because the injected provider is not itself scoped; the
            // scope, and with it the context, is disposed when the try block exits.
            BaseDbContext context = scope.ServiceProvider.GetRequiredService<BaseDbContext>();

            SystemSetting? stored = await context.SystemSettings
                .FirstOrDefaultAsync(s => s.Key == SystemIdKey);

            if (stored is not null)
            {
                _cachedSystemId = stored.Value;
                _logger.LogInformation("Loaded existing container SystemId from database.");
            }
            else
            {
                // First boot: store a random UUID as the SystemId.
                _cachedSystemId = Guid.NewGuid().ToString();
                context.SystemSettings.Add(new SystemSetting { Key = SystemIdKey, Value = _cachedSystemId });
                await context.SaveChangesAsync();
                _logger.LogInformation("Generated and persisted new container SystemId: {SystemId}.", _cachedSystemId);
            }

            return _cachedSystemId;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to retrieve or generate container SystemId.");
            throw;
        }
        finally
        {
            // Runs on every exit, including the early return and rethrown exceptions, so a failed
            // call never leaves the lock held.
            _semaphore.Release();
        }
    }

    public void Dispose() => _semaphore?.Dispose();
}
