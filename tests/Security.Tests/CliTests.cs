/*
 * Runs the built CLI as a child process, as a user would, against gateways pointed at the StandIn
 * licensing server, and asserts on the text it prints. Gateways is an xUnit class fixture, so one
 * online and one offline gateway start once and serve every test in the class. Cli starts a fresh
 * process for each command, passes it the gateway's port and the mode as settings, and returns its
 * output once it exits. The tests cover the server's refusal, empty-gateway listings, status,
 * offline token commands and commands sent in the wrong mode.
 */
using Xunit;

namespace Security.Tests;

// The CLI run as a user runs it, `dotnet ProxyLicensingService.CLI.dll <verb>`, against real gateways
// and the licence-server stand-in, which refuses every licence request.
public class CliTests : IClassFixture<CliTests.Gateways>
{
    /// <summary>
    /// The CLI prints this prefix for a failed command, so tests match it first and then the detail
    /// that follows.
    /// </summary>
    private const string ErrorBlock = "Error: An error occurred when executing the command:";
    /// <summary>
    /// Has the key format the gateway accepts, so commands using it get past key validation.
    /// </summary>
    private const string WellFormedKey = "1042-7HQX-K2LM";
    /// <summary>
    /// A Base64 token the gateway did not issue, so importing it must fail.
    /// </summary>
    private const string ForeignToken = "Zm9yZWlnbiB0b2tlbg==";

    private readonly Gateways _gateways;

    public CliTests(Gateways gateways) => _gateways = gateways;

    public sealed class Gateways : IDisposable
    {
        public StandIn StandIn { get; } = new();

        public Gateway Online { get; }

        public Gateway Offline { get; }

        public Gateways()
        {
            // If the offline gateway fails to start, the online one is already running. Dispose
            // stops it and the StandIn before the exception is rethrown, and its null-conditional
            // calls skip any gateway that was never created.
            try
            {
                Online = TestHosts.StartGateway(StandIn.Url);
                Offline = TestHosts.StartGateway(StandIn.Url, isOfflineMode: true);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Online?.Dispose();
            Offline?.Dispose();
            StandIn.Dispose();
        }
    }

    private static string Cli(int port, bool isOfflineMode, string args)
    {
        // The port selects which gateway the CLI talks to, and IsOfflineMode is passed as text,
        // such as "True" or "False".
        using var cli = TestHosts.Start(TestHosts.BuiltDll("src/ProxyLicensingService.CLI", "ProxyLicensingService.CLI"), args,
            new Dictionary<string, string> { ["LicensingServicePortNumber"] = port.ToString(), ["IsOfflineMode"] = isOfflineMode.ToString() });
        return cli.WaitForExit();
    }

    private static string Cli(Gateway gateway, bool isOfflineMode, string args) => Cli(new Uri(gateway.Url).Port, isOfflineMode, args);

    private string Online(string args) => Cli(_gateways.Online, false, args);

    private string Offline(string args) => Cli(_gateways.Offline, true, args);

    [Fact]
    public void Add_prints_the_licensing_servers_refusal_and_rejects_a_malformed_key()
    {
        // A well-formed key passes the gateway's own check, so the printed error is the detail of
        // the StandIn's 403 response.
        var refused = Online($"add {WellFormedKey}");
        Assert.Contains(ErrorBlock, refused);
        Assert.Contains("refuses every licence request", refused);
        Assert.DoesNotContain("Success", refused);

        // A malformed key gets the gateway's validation message instead of the server's refusal.
        var malformed = Online("add not-a-key");
        Assert.Contains(ErrorBlock, malformed);
        Assert.Contains("Invalid license key", malformed);
    }

    [Fact]
    public void Remove_of_a_key_never_added_is_not_registered()
    {
        // Removing a key the gateway has never stored is reported as an error, not treated as a
        // no-op.
        var output = Online("remove 1043-7HQX-K2LM");
        Assert.Contains(ErrorBlock, output);
        Assert.Contains("License not registered", output);
    }

    [Fact]
    public void RemoveAll_and_sync_succeed_on_an_empty_gateway()
    {
        // Even on a gateway with no licences, both bulk commands report success.
        Assert.Contains("Success: All licenses removed successfully", Online("remove-all"));
        Assert.Contains("Success: All licenses synchronized successfully", Online("sync"));
    }

    [Fact]
    public void List_of_an_empty_gateway_online_and_offline()
    {
        Assert.Contains("No licenses registered on the system", Online("list"));
        Assert.Contains("No licenses registered on the system", Offline("list"));
    }

    [Fact]
    public void Status_shows_the_mode_and_the_connection_to_the_licensing_server()
    {
        // Uses its own StandIn and gateway, so stopping this server mid-test leaves the shared
        // fixture untouched.
        using var standIn = new StandIn();
        using var gateway = TestHosts.StartGateway(standIn.Url);
        Assert.Contains("configured in online mode. Connected to the Talvodor Licensing Server", Cli(gateway, false, "status"));

        // Once the server is stopped, the same gateway reports itself disconnected on the next
        // status call.
        standIn.Dispose();
        Assert.Contains("configured in online mode. Disconnected from the Talvodor Licensing Server", Cli(gateway, false, "status"));
        Assert.Contains("Licensing Gateway Service is configured in offline mode", Offline("status"));
    }

    [Fact]
    public void Offline_export_activation_gives_a_token_and_foreign_tokens_are_refused()
    {
        // In offline mode an export needs no licensing server; the pattern expects Success
        // followed by a token of at least 16 non-space characters.
        var export = Offline($"export-activation {WellFormedKey}");
        Assert.Matches(@"Success: \S{16,}", export);

        Assert.Contains(ErrorBlock, Offline($"import-activation {ForeignToken}"));

        // A key with no registration cannot be exported for deactivation.
        var deactivation = Offline("export-deactivation 1044-7HQX-K2LM");
        Assert.Contains(ErrorBlock, deactivation);
        Assert.Contains("License not registered", deactivation);

        Assert.Contains(ErrorBlock, Offline($"import-deactivation {ForeignToken}"));
    }

    [Fact]
    public void Commands_of_the_other_mode_are_not_supported_and_a_missing_gateway_is_reported()
    {
        // Each mode answers the other mode's commands with a warning instead of running them.
        Assert.Contains("Warning: This command is not supported because License Gateway Service is configured in offline mode.",
            Offline($"add {WellFormedKey}"));
        Assert.Contains("Warning: This command is not supported because License Gateway Service is configured in online mode.",
            Online($"export-activation {WellFormedKey}"));

        // Nothing listens on a free port, so the CLI prints its message for an unreachable
        // gateway.
        var noGateway = Cli(TestHosts.FreePort(), false, "list");
        Assert.Contains("Error: An error occurred when executing the command", noGateway);
        Assert.Contains("Check if the Licensing Gateway Service is running", noGateway);
    }
}
