/*
 * Checks TalvoDorAuthenticationService from both sides: a header built by HeaderFactory must give
 * a principal carrying its five claims, and a header that is expired, names another product,
 * cannot be decrypted, uses another scheme, is empty or is null must give null.
 */
using System.Globalization;
using ProxyLicensingService.LicensingAPI.Application.Operations.Services;
using TalvoDor.Client;
using Xunit;

namespace Security.Tests;

public class AuthenticationTests
{
    private readonly TalvoDorAuthenticationService _service = new();

    [Fact]
    public async Task HeaderFromHeaderFactoryGivesTheFiveClaims()
    {
        var header = new HeaderFactory().CreateHeader("2.1.0", "system-1", "TOKEN123", "1042");

        var principal = await _service.AuthenticateAsync(header);

        Assert.NotNull(principal);
        Assert.Equal("system-1", principal.FindFirst("systemId")?.Value);
        Assert.Equal("2.1.0", principal.FindFirst("productVersion")?.Value);
        Assert.Equal("TOKEN123", principal.FindFirst("token")?.Value);
        Assert.Equal("1042", principal.FindFirst("licenseId")?.Value);
        var expiry = DateTime.Parse(principal.FindFirst("headerExpirationDate")!.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        // The expiry may fall anywhere from now to 11 minutes ahead; a time already past fails the
        // range.
        Assert.InRange(expiry, DateTime.UtcNow, DateTime.UtcNow.AddMinutes(11));
    }

    [Fact]
    public async Task ExpiredForeignOrEmptyHeaderGivesNull()
    {
        var past = DateTime.UtcNow.AddMinutes(-1).ToString("o", CultureInfo.InvariantCulture);
        // Encrypted with HeaderFactory's own key and IV, so the timestamp one minute in the past
        // is the only thing that makes it invalid.
        var expired = "basic " + AesOperation.EncryptString(HeaderFactory.AesKey, $"<Talvodor,2.1.0,system-1,TOKEN123,1042,{past}>", HeaderFactory.IvHex);
        var foreign = "basic " + AesOperation.EncryptString(HeaderFactory.AesKey, "<Other,2.1.0,system-1,TOKEN123,1042>", HeaderFactory.IvHex);

        foreach (var header in new[] { expired, foreign, "basic not-a-header", "Bearer abc", "", null })
        {
            Assert.Null(await _service.AuthenticateAsync(header));
        }
    }
}
