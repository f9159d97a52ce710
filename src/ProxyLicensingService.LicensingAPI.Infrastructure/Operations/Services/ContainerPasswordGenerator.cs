using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using ProxyLicensingService.LicensingAPI.Application.Operations.Interfaces;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Operations.Services;

/// <summary>
/// Container implementation of <see cref="IPasswordGenerator"/>.
///
/// <para>
/// On first call: generates a 32-byte random pre-key, writes it to
/// <c>pls.key</c> in the configured data directory (owner-only on non-Windows
/// systems), and derives the 256-bit SQLCipher key via HKDF-SHA256. The result
/// is cached in memory for the process lifetime.
/// </para>
/// <para>
/// On subsequent cold starts (e.g. crash recovery): the pre-key file already
/// exists, so the same key is derived without regenerating the random bytes.
/// </para>
/// </summary>
public sealed class ContainerPasswordGenerator : IPasswordGenerator
{
    private const int PreKeyLength = 32; // 256-bit random material
    private const int DerivedKeyLength = 32; // 256-bit SQLCipher key

    // Context string used as the HKDF info parameter.
    private static readonly byte[] HkdfInfo = "LGS-SQLCipher-Key"u8.ToArray();

    private readonly ILogger<ContainerPasswordGenerator> _logger;
    private readonly string _preKeyPath;

    // Cache the derived password so HKDF is only computed once per process.
    private string? _cachedPassword;

    public ContainerPasswordGenerator(
        ILogger<ContainerPasswordGenerator> logger,
        IConfiguration config)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));

        string dataDir = config["DataDirectory"]
            ?? throw new ArgumentNullException("DataDirectory configuration is missing.");
        // The path must stay the same across restarts, or a new pre-key is generated and the
        // derived password changes.
        _preKeyPath = Path.Combine(dataDir, "pls.key");
    }

    public string GeneratePassword()
    {
        // Once cached, later calls never reread the pre-key file, even if it changes on disk.
        if (_cachedPassword is not null)
            return _cachedPassword;

        byte[] preKey = EnsurePreKeyFile();
        // HKDF without a salt; the info string ties the key to this purpose, so changing either
        // string gives a different key from the same pre-key file.
        byte[] derived = HKDF.DeriveKey(HashAlgorithmName.SHA256, preKey, DerivedKeyLength, info: HkdfInfo);

        // 32 derived bytes become 64 lowercase hex characters; any change to this encoding changes
        // the password for an existing pre-key.
        _cachedPassword = Convert.ToHexString(derived).ToLowerInvariant();
        return _cachedPassword;
    }

    /// <summary>
    /// Returns the pre-key bytes, reading from disk if the file already exists,
    /// or generating and persisting a new one on first call.
    /// </summary>
    private byte[] EnsurePreKeyFile()
    {
        string? directory = Path.GetDirectoryName(_preKeyPath);

        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory!);
        }

        // Preserve the pre-key on restart so the derived password remains stable.
        if (File.Exists(_preKeyPath))
        {
            byte[] existing = File.ReadAllBytes(_preKeyPath);
            // A truncated or foreign file is rejected rather than used to derive a different key.
            if (existing.Length != PreKeyLength)
            {
                _logger.LogError(
                    "Pre-key file has unexpected size ({Size} bytes).", existing.Length);
                throw new FileLoadException("Pre-key file has unexpected size.", _preKeyPath);
            }

            return existing;
        }

        // First call -- generate and persist.
        byte[] preKey = RandomNumberGenerator.GetBytes(PreKeyLength);
        File.WriteAllBytes(_preKeyPath, preKey);

        // File.SetUnixFileMode is not supported on Windows, hence the guard.
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Lock to owner-only.
            File.SetUnixFileMode(_preKeyPath, UnixFileMode.UserWrite | UnixFileMode.UserRead);
        }

        return preKey;
    }
}
