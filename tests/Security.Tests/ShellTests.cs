using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using LicensingService.Shared.Utils.Dto;
using Xunit;

namespace Security.Tests;

// The Shell run as a user runs it, `dotnet ProxyLicensingService.Shell.dll <verb>`, against real gateways
// (one online, two offline) and the licence-server stand-in, which refuses every licence request.
// Each test's Shell reads and writes its own copy of appsettings.json (SNAP_DATA), never the build output's.
public class ShellTests : IClassFixture<ShellTests.Gateways>, IDisposable
{
    private const string ErrorBlock = "Error: An error occurred when executing the command:";
    private const string Refusal = "refuses every licence request";
    private const string Key = "1042-7HQX-K2LM";
    /// <summary>
    /// No test imports this licence, so deactivation exports for it find it unregistered.
    /// </summary>
    private const string NeverImportedKey = "1044-7HQX-K2LM";
    /// <summary>
    /// A well-formed Base64 value that no gateway here issued, so imports of it are rejected.
    /// </summary>
    private const string ForeignToken = "Zm9yZWlnbiB0b2tlbg==";

    private static readonly string ShellDll = TestHosts.BuiltDll("src/ProxyLicensingService.Shell", "ProxyLicensingService.Shell");

    private readonly Gateways _g;
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string _config = Directory.CreateTempSubdirectory("shell-").FullName;

    public ShellTests(Gateways gateways)
    {
        _g = gateways;
        File.Copy(Path.Combine(Path.GetDirectoryName(ShellDll)!, "appsettings.json"), Path.Combine(_config, "appsettings.json"));
    }

    public void Dispose() => Directory.Delete(_config, recursive: true);

    /// <summary>
    /// Created once as a class fixture and shared by every test in the class, so the gateways start
    /// only once.
    /// </summary>
    public sealed class Gateways : IDisposable
    {
        public StandIn StandIn { get; } = new();

        public Gateway Online { get; }

        public Gateway Offline1 { get; }

        public Gateway Offline2 { get; }

        public Gateways()
        {
            Online = TestHosts.StartGateway(StandIn.Url);
            Offline1 = TestHosts.StartGateway(StandIn.Url, isOfflineMode: true);
            Offline2 = TestHosts.StartGateway(StandIn.Url, isOfflineMode: true);
        }

        public void Dispose()
        {
            Online.Dispose();
            Offline1.Dispose();
            Offline2.Dispose();
            StandIn.Dispose();
        }
    }

    /// <summary>
    /// Offline mode is the default and targets Offline1; online mode targets the Online gateway.
    /// </summary>
    private string Shell(string args, bool isOfflineMode = true)
    {
        var gateway = isOfflineMode ? _g.Offline1 : _g.Online;
        using var shell = TestHosts.Start(ShellDll, args, new Dictionary<string, string>
        {
            ["SNAP_DATA"] = _config,
            ["LicensingServicePortNumber"] = new Uri(gateway.Url).Port.ToString(),
            ["IsOfflineMode"] = isOfflineMode.ToString(),
            ["OnlineLicensingServiceURL"] = _g.StandIn.Url,
        });
        // Blocks until the Shell exits and returns its standard output and standard error
        // together.
        return shell.WaitForExit();
    }

    /// <summary>
    /// Both offline gateways as separate, space-delimited arguments.
    /// </summary>
    private string Endpoints => $"{_g.Offline1.Url} {_g.Offline2.Url}";

    /// <summary>
    /// Takes the first run of non-space text after "Success: ", or an empty string when there is
    /// none.
    /// </summary>
    private static string SuccessToken(string output) => Regex.Match(output, @"Success: (\S+)").Groups[1].Value;

    private List<string> StoredEndpoints() =>
        JsonNode.Parse(File.ReadAllText(Path.Combine(_config, "appsettings.json")))!["Endpoints"]!.AsArray().Select(n => n!.GetValue<string>()).ToList();

    [Theory]
    [InlineData(false, "add " + Key, Refusal)]
    [InlineData(false, "remove 1043-7HQX-K2LM", "License not registered")]
    [InlineData(false, "remove-all", "Success: All licenses removed successfully")]
    [InlineData(false, "sync", "Success: All licenses synchronized successfully")]
    [InlineData(false, "list", "No licenses registered on the system")]
    [InlineData(false, "status", "configured in online mode. Connected to the Talvodor Licensing Server")]
    [InlineData(true, "export-activation " + Key, "Success: ")]
    [InlineData(true, "import-activation " + ForeignToken, ErrorBlock)]
    [InlineData(true, "export-deactivation " + NeverImportedKey, "License not registered")]
    [InlineData(true, "import-deactivation " + ForeignToken, ErrorBlock)]
    [InlineData(true, "add " + Key, "not supported because License Gateway Service is configured in offline mode")]
    [InlineData(false, "export-activation " + Key, "not supported because License Gateway Service is configured in online mode")]
    public void Commands_shared_with_the_cli_run_against_the_local_gateway(bool isOfflineMode, string args, string expected) =>
        Assert.Contains(expected, Shell(args, isOfflineMode));

    [Fact]
    public void EndpointsAdd_stores_an_http_url_once()
    {
        // The URL without a trailing slash is reported as a duplicate, and the stored form keeps
        // the slash.
        Assert.Contains("Success: Endpoint added", Shell("endpoints-add http://127.0.0.1:5001/"));
        Assert.Contains("Warning: Endpoint already exists.", Shell("endpoints-add http://127.0.0.1:5001"));
        // Only http and https schemes are accepted, and the rejected URL is not stored.
        Assert.Contains("Error: 'ftp://127.0.0.1/' is not a valid HTTP or HTTPS URL.", Shell("endpoints-add ftp://127.0.0.1/"));
        Assert.Equal(["http://127.0.0.1:5001/"], StoredEndpoints());
    }

    [Fact]
    public void EndpointsList_shows_the_stored_urls()
    {
        Assert.Contains("No stored endpoints", Shell("endpoints-list"));
        Shell("endpoints-add http://127.0.0.1:5001/");
        Assert.Contains("Stored endpoints:" + Environment.NewLine + "  http://127.0.0.1:5001/", Shell("endpoints-list"));
    }

    [Fact]
    public void EndpointsRemove_drops_a_stored_url_and_reports_an_unknown_one()
    {
        Shell("endpoints-add http://127.0.0.1:5001/");
        Assert.Contains("Warning: Endpoint not found.", Shell("endpoints-remove http://127.0.0.1:5002/"));
        Assert.Contains("Success: Endpoint removed", Shell("endpoints-remove http://127.0.0.1:5001/"));
        Assert.Empty(StoredEndpoints());
    }

    [Theory]
    [InlineData("activate")]
    [InlineData("deactivate")]
    public void Activate_and_deactivate_end_at_the_licensing_servers_refusal(string verb)
    {
        var token = SuccessToken(Shell($"export-activation {Key}"));
        var batch = SuccessToken(Shell($"batch-export-activation {Key} {Endpoints}"));
        foreach (var output in new[] { Shell($"{verb} {token}"), Shell($"{verb} {batch}") })
        {
            Assert.Contains(ErrorBlock, output);
            Assert.Contains(Refusal, output);
        }
        // An empty quoted argument is rejected before any request is made.
        Assert.Contains("Error: Missing token", Shell($"{verb} \"\""));
    }

    [Fact]
    public void BatchExportActivation_collects_a_token_from_each_given_or_stored_gateway()
    {
        // With no endpoints given and none stored, the command stops at once.
        Assert.Contains("Error: No endpoints provided", Shell($"batch-export-activation {Key}"));

        Assert.True(BatchExportPayload.TryDecode(SuccessToken(Shell($"batch-export-activation {Key} {Endpoints}")), out var given));
        Assert.Equal([_g.Offline1.Url, _g.Offline2.Url], given.Entries.Select(e => e.Endpoint));

        // Once both URLs are stored, the same command with no endpoint arguments uses them.
        Shell($"endpoints-add {_g.Offline1.Url}");
        Shell($"endpoints-add {_g.Offline2.Url}");
        Assert.True(BatchExportPayload.TryDecode(SuccessToken(Shell($"batch-export-activation {Key}")), out var stored));
        Assert.Equal(2, stored.Entries.Count);
    }

    [Fact]
    public void BatchExportDeactivation_of_a_license_never_imported_fails() =>
        Assert.Contains("Error: All exports failed.", Shell($"batch-export-deactivation {NeverImportedKey} {Endpoints}"));

    [Theory]
    [InlineData("batch-import-activation")]
    [InlineData("batch-import-deactivation")]
    public void BatchImport_counts_the_gateways_that_reject_their_entry(string verb)
    {
        // "{}" encoded as Base64 decodes to an object with no entries, so it is rejected as empty.
        Assert.Contains("Error: Invalid or empty batch token", Shell($"{verb} {Convert.ToBase64String("{}"u8.ToArray())}"));

        // Each offline gateway gets an entry holding the foreign token, so both imports fail.
        var batch = new BatchResponsePayload
        {
            LicenseKey = Key,
            Entries = new[] { _g.Offline1, _g.Offline2 }.Select(g => new BatchResponseEntry { Endpoint = g.Url, SyncResponseToken = ForeignToken }).ToList()
        };
        var output = Shell($"{verb} {Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(batch))}");
        Assert.Contains("Invalid token", output);
        Assert.Contains("0 succeeded, 2 failed", output);
    }

    [Fact]
    public void ActivateAll_exports_from_each_gateway_then_ends_at_the_licensing_servers_refusal()
    {
        var output = Shell($"activate-all {Key} {Endpoints}");
        Assert.Contains($"[{_g.Offline1.Url}] Exported activation token", output);
        Assert.Contains($"[{_g.Offline2.Url}] Exported activation token", output);
        Assert.Contains(Refusal, output);
        Assert.DoesNotContain("Importing activation responses", output);
    }

    [Fact]
    public void DeactivateAll_of_a_license_never_imported_aborts() =>
        Assert.Contains("Error: All exports failed. Aborting.", Shell($"deactivate-all {NeverImportedKey} {Endpoints}"));
}
