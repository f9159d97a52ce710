/*
 * Checks how the bootstrap reads OpenTelemetry settings. It covers the enable switch from a
 * prefixed environment variable or the Otel section, the service-name fallback chain, and the
 * parsing of resource attributes from a comma-separated string. Most cases build in-memory
 * configuration; the enable test sets a real, prefixed environment variable and restores it
 * afterwards.
 */
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Talvodor.DeveloperPlatform.Bootstrap;
using Xunit;

namespace Security.Tests;

public class OpenTelemetryServicesTests
{
    // Environment variables carry this prefix so that no other program sees them; they are restored after use.
    private const string Prefix = "SECURITY_TESTS_OTEL_";

    /// <summary>
    /// Builds configuration from key/value pairs; a null value becomes a key with no value.
    /// </summary>
    private static IConfiguration Config(params (string Key, string? Value)[] settings) =>
        new ConfigurationBuilder().AddInMemoryCollection(settings.Select(s => new KeyValuePair<string, string?>(s.Key, s.Value))).Build();

    /// <summary>
    /// A non-blank OTEL_ENABLED decides on its own, and blank or absent falls back to Otel:Enabled.
    /// Only "true" in any case, or "1", count as on. So "yes" means off without falling back, while
    /// " " defers to "TRUE".
    /// </summary>
    [Theory]
    [InlineData(null, null, false)]
    [InlineData("true", null, true)]
    [InlineData("1", "false", true)]
    [InlineData("false", "true", false)]
    [InlineData("yes", "1", false)]
    [InlineData(" ", "TRUE", true)]
    [InlineData(null, "1", true)]
    [InlineData(null, "0", false)]
    public void IsEnabledReadsOtelEnabledFirstThenOtelSection(string? envValue, string? otelEnabled, bool expected)
    {
        // The previous value is saved so the finally block can put the process environment back.
        var previous = Environment.GetEnvironmentVariable(Prefix + "OTEL_ENABLED");
        try
        {
            Environment.SetEnvironmentVariable(Prefix + "OTEL_ENABLED", envValue);
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection([new KeyValuePair<string, string?>("Otel:Enabled", otelEnabled)])
                .AddEnvironmentVariables(Prefix)
                .Build();

            Assert.Equal(expected, OpenTelemetryServices.IsEnabled(configuration));
        }
        finally
        {
            Environment.SetEnvironmentVariable(Prefix + "OTEL_ENABLED", previous);
        }
    }

    [Fact]
    public void GetServiceNameFallsBackInOrder()
    {
        // The order is OTEL_SERVICE_NAME, then Otel:ServiceName, then ApplicationName, then the
        // entry assembly's name, then "unknown-service".
        Assert.Equal("env-name", OpenTelemetryServices.GetServiceName(Config(("OTEL_SERVICE_NAME", "env-name"), ("Otel:ServiceName", "otel-name"), ("ApplicationName", "app"))));
        Assert.Equal("otel-name", OpenTelemetryServices.GetServiceName(Config(("Otel:ServiceName", "otel-name"), ("ApplicationName", "app"))));
        Assert.Equal("app", OpenTelemetryServices.GetServiceName(Config(("ApplicationName", "app"))));
        Assert.Equal(Assembly.GetEntryAssembly()?.GetName().Name ?? "unknown-service", OpenTelemetryServices.GetServiceName(Config()));
    }

    [Fact]
    public void GetResourceAttributesParsesPairsAndSkipsMalformedOnes()
    {
        // Entries are split on commas and trimmed, and each splits at its first '='. "broken" has
        // no '=' and "=nokey" has an empty key, so both are dropped, while "url=a=b" keeps "a=b"
        // as its value.
        var attributes = OpenTelemetryServices.GetResourceAttributes(Config(
            ("OTEL_SERVICE_NAME", "gateway"),
            ("OTEL_RESOURCE_ATTRIBUTES", "deployment.environment=prod, team = licensing ,broken,=nokey,url=a=b")));

        Assert.Equal(new Dictionary<string, object>
        {
            ["service.name"] = "gateway",
            ["deployment.environment"] = "prod",
            ["team"] = "licensing",
            ["url"] = "a=b",
        }, attributes);
        // The service name is always added as service.name, even when no other attributes are
        // configured.
        Assert.Equal(["service.name"], OpenTelemetryServices.GetResourceAttributes(Config(("OTEL_SERVICE_NAME", "gateway"))).Keys);
    }
}
