using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using ProxyLicensingService.LicensingAPI.Application.Shared;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services
{
    /// <summary>
    /// Computes the SQLite SYSTEM-based systemId.
    /// Contains no database logic for checking a system ID existence in the database.
    /// </summary>
    public sealed class SystemInfoProvider : ISystemIdProvider, IPasswordGenerator
    {
        private readonly ILogger<SystemInfoProvider> _logger;
        private readonly ILicenseCreatorApi _licenseSdkService;
        /// <summary>
        /// volatile lets the unlocked fast path see the value published inside the lock.
        /// </summary>
        private volatile string _cachedSystemId;
        private readonly object _lock = new();

        public SystemInfoProvider(ILogger<SystemInfoProvider> logger, ILicenseCreatorApi creatorApi)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _licenseSdkService = creatorApi;
        }

        /// <summary>
        /// Gets the SQLite-derived systemId with caching and logging.
        /// </summary>
        public Task<string> GetSystemIdAsync()
        {
            if (_cachedSystemId != null) // Fast path: return cached
            {
                return Task.FromResult(_cachedSystemId);
            }

            // Double-checked locking computes the id at most once per instance. A throw leaves the
            // cache null, so the next call tries again.
            lock (_lock) // Thread-safe initialization
            {
                if (_cachedSystemId != null) // Double-check after acquiring lock
                {
                    return Task.FromResult(_cachedSystemId);
                }

                try
                {
                    // to avoid license activation process, use base license key for creator library initialization
                    _cachedSystemId = _licenseSdkService.GetSystemIdFromLicenseKey(Config.DefaultLicenseKey);

                    _logger.LogInformation("SQLite system ID calculated and cached.");

                    return Task.FromResult(_cachedSystemId);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to calculate SQLite system ID.");
                    throw;
                }
            }
        }

        /// <summary>
        /// Not cached: each call asks the creator API again. The result is the lowercase hex
        /// SHA-256 of the system id.
        /// </summary>
        public string GeneratePassword()
        {
            // to avoid license activation process, use base license key for creator library initialization
            var systemId = _licenseSdkService.GetSystemIdFromLicenseKey(Config.DefaultLicenseKey);

            // Generate SHA-256 hash of the system ID
            var passwordHash = ComputeSha256Hash(systemId);

            return passwordHash;
        }


        /// <summary>
        /// Computes SHA256 hash of input string
        /// </summary>
        private string ComputeSha256Hash(string rawData)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Convert to hex string
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so 32 hash bytes make 64
                    // characters.
                    builder.Append(bytes[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
