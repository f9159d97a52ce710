/*
 * Checks the licensing SDK's key parsing. A well-formed key yields its leading number as the id
 * and a non-empty OS-scoped fingerprint. Empty, reordered, too-short and empty-segment keys throw
 * UnknownFormatException with a fixed message prefix.
 */
using TalvoDor.FourHeights.Licensing;
using Xunit;

namespace Security.Tests;

public class LicenseSdkTests
{
    [Fact]
    public void License_ReadsIdAndSystemFingerprint()
    {
        var license = new License("1042-7HQX-K2LM");

        Assert.Equal(1042, license.Id);
        var fingerprint = license.ComputeSystemFingerprint(Scope.Os);
        Assert.False(string.IsNullOrEmpty(fingerprint));
        // Computing the fingerprint twice for the same scope must give the same value.
        Assert.Equal(fingerprint, license.ComputeSystemFingerprint(Scope.Os));
    }

    [Theory]
    [InlineData("")]
    [InlineData("7HQX-1042-K2LM")]
    [InlineData("1042")]
    [InlineData("1042--K2LM")]
    public void License_MalformedKey_ThrowsUnknownFormat(string key)
    {
        var e = Assert.Throws<UnknownFormatException>(() => new License(key));
        Assert.StartsWith("Unknown license key format", e.Message);
    }
}
