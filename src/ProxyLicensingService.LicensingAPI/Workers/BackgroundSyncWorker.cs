/*
 * Runs a timer-driven background sync. The first tick comes ten minutes after the host starts, and
 * later ticks follow every ten minutes. Each tick passes the fixed base time set at start and the
 * current time to the sync service, asks whether a full sync is due, and runs it if so. Ticks run
 * synchronously on the timer thread, and exceptions are logged rather than rethrown. Stopping
 * disables the timer, and disposal frees it.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;

namespace ProxyLicensingService.LicensingAPI.Workers
{
    public class BackgroundSyncWorker : IHostedService, IDisposable
    {
        private readonly ILogger<BackgroundService> _logger;
        private readonly IServiceProvider _serviceProvider;
        private Timer _timer;
        private long executionCount;
        /// <summary>
        /// Set once in StartAsync to the start time plus ten minutes, then passed unchanged on
        /// every tick.
        /// </summary>
        private DateTime _baseSyncTime;

        public BackgroundSyncWorker(ILogger<BackgroundService> logger, IServiceProvider serviceProvider)
        {
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Timed Hosted Service running.");
            var syncInterval = TimeSpan.FromMinutes(10);

            // initTimeSpan is therefore about ten minutes, slightly less by the time that passes
            // between the two UtcNow reads.
            _baseSyncTime = DateTime.UtcNow.AddMinutes(10);
            var initTimeSpan = _baseSyncTime - DateTime.UtcNow; 
            _timer = new Timer(DoWork, null, initTimeSpan, syncInterval);

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // Log the stopping of the service
            _logger.LogInformation("Timed Hosted Service is stopping.");

            // Stops the timer if it's currently running
            _timer?.Change(Timeout.Infinite, 0);

            return Task.CompletedTask;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose of managed resources.
                _timer?.Dispose();
            }
        }

        protected void DoWork(object state)
        {
            try
            {
                // Blocking keeps the callback synchronous; the catch matters because an unhandled
                // exception on a timer thread would end the process.
                DoWorkAsync(state).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Timed Hosted Service failed to sync.");
            }
        }

        private DateTime GenerateRandomTime()
        {
            Random rnd = new Random();
            var now = DateTime.UtcNow;
            
            var baseTime = new DateTime(now.Year, now.Month, now.Day, 19, 0, 0, DateTimeKind.Utc);
            var upperTime= new DateTime(now.Year, now.Month, now.Day, 5, 0, 0, DateTimeKind.Utc).AddDays(1);
            var deltaSeconds = (int)(upperTime-baseTime).TotalSeconds;
            var newSyncTime = baseTime.AddSeconds(rnd.Next(deltaSeconds));
            
            if((now-newSyncTime).TotalMinutes > -2)
                newSyncTime = newSyncTime.AddDays(1);

            return newSyncTime;
        }

        private async Task DoWorkAsync(object state)
        {
            // Interlocked keeps the count exact even if callbacks overlap, which
            // System.Threading.Timer allows when a run outlasts the ten-minute period.
            var count = Interlocked.Increment(ref executionCount);

            _logger.LogInformation(
                "Timed Hosted Service is working. Count: {Count}", count);
            
            _logger.LogInformation("BaseDirectory: " + AppContext.BaseDirectory);
            _logger.LogInformation("WorkingDir: " + System.IO.Directory.GetCurrentDirectory());
            

            //Scope is limiting the scope of the service 
            using (var scope = _serviceProvider.CreateScope())
            {
                // A new scope per tick gives scoped dependencies a fresh lifetime and disposes
                // them when the run ends.
                var syncService = scope.ServiceProvider.GetRequiredService<ISyncService>();
                var now = DateTime.UtcNow;
                // The sync service makes the decision; when it returns false, this tick does
                // nothing more.
                var shouldExecute = await syncService.ShouldExecuteSyncCommandAsync(_baseSyncTime, now);
                if(!shouldExecute)
                    return;
                
                await syncService.SyncAllSingleCallAsync();

            }
        }
    }
}
