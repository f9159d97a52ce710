/*
 * Exercises the gateway over HTTP: health and version endpoints, its encrypted SQLite file, the
 * licence routes in online and offline mode, and header checks through the generated
 * LicensingServiceClient. GatewayFixture starts one StandIn licensing server plus an online and an
 * offline gateway once for the whole class, and Dispose stops the gateways before the server.
 * Because the server refuses every licence, no licence is ever stored. Every test therefore sees
 * empty gateways and expects not-registered or not-added errors for well-formed keys.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using TalvoDor.Client;
using TalvoDor.Client.Autogeneration;
using Xunit;

namespace Security.Tests;

// One stand-in with an online and an offline gateway, shared by the tests of this class.
public sealed class GatewayFixture : IDisposable
{
    public StandIn StandIn { get; } = new();
    public Gateway Online { get; }
    public Gateway Offline { get; }

    public GatewayFixture()
    {
        Online = TestHosts.StartGateway(StandIn.Url);
        Offline = TestHosts.StartGateway(StandIn.Url, isOfflineMode: true);
    }

    public void Dispose()
    {
        Online.Dispose();
        Offline.Dispose();
        StandIn.Dispose();
    }
}

public class GatewayTests(GatewayFixture gateways) : IClassFixture<GatewayFixture>
{
    private const string Key = "1042-7HQX-K2LM";
    /// <summary>
    /// Static, so every test instance in the class shares one client.
    /// </summary>
    private static readonly HttpClient Http = new();

    /// <summary>
    /// Posts to api/v1/licenses/{route}, sending no content when body is null, and returns both the
    /// status and the body text so a test can check either.
    /// </summary>
    private static async Task<(HttpStatusCode Status, string Body)> PostAsync(Gateway gateway, string route, object? body = null)
    {
        using var response = await Http.PostAsync(gateway.Url + "api/v1/licenses/" + route, body == null ? null : JsonContent.Create(body));
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    private static JsonElement Json(string body) => JsonDocument.Parse(body).RootElement;

    [Fact]
    public async Task Start_AnswersHealthAndVersion_AndItsDatabaseNeedsThePassword()
    {
        Assert.Equal(HttpStatusCode.OK, (await Http.GetAsync(gateways.Online.Url + "healthz/startup")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await Http.GetAsync(gateways.Online.Url + "healthz/live")).StatusCode);
        var version = Json(await Http.GetStringAsync(gateways.Online.Url + "api/v1/version"));
        // The version must be four dot-separated numbers, such as 1.2.3.4.
        Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", version.GetProperty("version").GetString());

        string db = Path.Combine(gateways.Online.DataDirectory, "pls.db");
        Assert.True(File.Exists(db));
        // Opened read-only and without pooling, so the test changes nothing and leaves no pooled
        // handle on the file.
        using var connection = new SqliteConnection($"Data Source={db};Mode=ReadOnly;Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT count(*) FROM sqlite_master";
        // Without the password, the first query fails with SQLite's not-a-database error, which
        // shows the file is encrypted.
        Assert.Contains("not a database", Assert.Throws<SqliteException>(() => command.ExecuteScalar()).Message);
    }

    /// <summary>
    /// An empty key fails request validation, a malformed key fails key validation, and a
    /// well-formed key reaches the licensing server and ends at the title of its 403 response.
    /// </summary>
    [Theory]
    [InlineData("", HttpStatusCode.BadRequest, "Invalid request parameters")]
    [InlineData("not-a-key", HttpStatusCode.BadRequest, "Invalid license key: not-a-key")]
    [InlineData(Key, HttpStatusCode.Forbidden, "License refused")]
    public async Task Add_Online_EndsAtTheLicensingServersRefusal(string key, HttpStatusCode status, string message)
    {
        var (code, body) = await PostAsync(gateways.Online, "add", new { licenseKey = key, computerName = "pc-1" });

        Assert.Equal(status, code);
        Assert.Contains(message, body);
    }

    [Fact]
    public async Task Remove_UnknownKeyIsNotRegistered_RemoveAllAndSyncWithoutLicensesSucceed()
    {
        var (code, body) = await PostAsync(gateways.Online, "remove", new { licenseKey = Key });
        Assert.Equal(HttpStatusCode.BadRequest, code);
        // The reason is carried in the body's detail property.
        Assert.Equal("License not registered", Json(body).GetProperty("detail").GetString());

        // Both bulk routes are posted with no body and must succeed on an empty gateway.
        foreach (var route in new[] { "remove-all", "sync" })
        {
            (code, body) = await PostAsync(gateways.Online, route);
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.True(Json(body).GetProperty("isSuccessful").GetBoolean());
        }
    }

    [Fact]
    public async Task List_IsEmpty_OnlineAndOffline_AndStatusTellsTheMode()
    {
        foreach (var gateway in new[] { gateways.Online, gateways.Offline })
        {
            var (code, body) = await PostAsync(gateway, "list");
            Assert.Equal(HttpStatusCode.OK, code);
            // The list response is a JSON array, so with no licences its length is 0.
            Assert.Equal(0, Json(body).GetArrayLength());
        }

        var offline = Json((await PostAsync(gateways.Offline, "status")).Body);
        Assert.True(offline.GetProperty("isOfflineMode").GetBoolean());
        // An offline gateway reports no connection to the licensing server.
        Assert.False(offline.GetProperty("isConnectedToCloudService").GetBoolean());
    }

    [Fact]
    public async Task Status_Online_IsConnectedWhileTheLicensingServerRuns()
    {
        // A private StandIn, not the fixture's, so it can be stopped mid-test; it is disposed by
        // hand further down instead of by using.
        var standIn = new StandIn();
        using var gateway = TestHosts.StartGateway(standIn.Url);

        var status = Json((await PostAsync(gateway, "status")).Body);
        Assert.False(status.GetProperty("isOfflineMode").GetBoolean());
        Assert.True(status.GetProperty("isConnectedToCloudService").GetBoolean());

        // After the server stops, the same gateway must report itself disconnected.
        standIn.Dispose();
        status = Json((await PostAsync(gateway, "status")).Body);
        Assert.False(status.GetProperty("isConnectedToCloudService").GetBoolean());
    }

    [Fact]
    public async Task ValidateAndConsume_CheckTheHeaderThenTheRegistration()
    {
        // Builds only the IHttpClientFactory that the generated client needs.
        var factory = new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        // The client puts licence id 1042 and a random token into its header; the calls below vary
        // the route's id against it.
        var client = new LicensingServiceClient(gateways.Online.Url, factory, "1.0.0.0", "system-1", HeaderFactory.CreateRandomToken(), 1042);

        // The header's license id differs from the route's.
        var denied = await Assert.ThrowsAsync<ApiException<ApiErrorResponse>>(() => client.ValidateAsync(1043));
        // 1043 is not registered either, yet the answer is 401, so the header is checked before
        // the registration.
        Assert.Equal((401, "Access denied"), (denied.StatusCode, denied.Result.Title));

        // No header at all.
        Assert.Equal(HttpStatusCode.Unauthorized, (await Http.GetAsync(gateways.Online.Url + "api/v1/licenses/1042/validate")).StatusCode);

        // The same id, but the license was never added.
        var notAdded = await Assert.ThrowsAsync<ApiException<ApiErrorResponse>>(() => client.ValidateAsync(1042));
        Assert.Equal((400, "License not added"), (notAdded.StatusCode, notAdded.Result.Title));
        // The raw response text also carries license_not_found alongside the title.
        Assert.Contains("license_not_found", notAdded.Response);

        notAdded = await Assert.ThrowsAsync<ApiException<ApiErrorResponse>>(() => client.ConsumeAsync(1042, new ConsumeRequest { Consumption = 1, Product = "" }));
        Assert.Equal((400, "License not added"), (notAdded.StatusCode, notAdded.Result.Title));

        // Consumption 0.
        var invalid = await Assert.ThrowsAsync<ApiException<ApiErrorResponse>>(() => client.ConsumeAsync(1042, new ConsumeRequest { Consumption = 0, Product = "" }));
        // Consumption 1 with the same empty product gave License not added, but 0 gives Invalid
        // request parameters, so the request is validated before the registration lookup.
        Assert.Equal((400, "Invalid request parameters"), (invalid.StatusCode, invalid.Result.Title));
    }

    [Fact]
    public async Task OfflineTokens_ExportIsCached_ForeignTokensAndUnknownLicensesFail()
    {
        var (code, body) = await PostAsync(gateways.Offline, "export-activation", new { licenseKey = Key, computerName = "pc-1" });
        Assert.Equal(HttpStatusCode.OK, code);
        string token = Json(body).GetProperty("offlineToken").GetString();
        Assert.False(string.IsNullOrEmpty(token));
        // A second export with the same key and computer must return the identical token, so the
        // first one is cached rather than rebuilt.
        Assert.Equal(token, Json((await PostAsync(gateways.Offline, "export-activation", new { licenseKey = Key, computerName = "pc-1" })).Body).GetProperty("offlineToken").GetString());

        (code, body) = await PostAsync(gateways.Offline, "export-activation", new { licenseKey = "not-a-key", computerName = "pc-1" });
        Assert.Equal(HttpStatusCode.BadRequest, code);
        // Offline export still checks the key format.
        Assert.Contains("Invalid license key", body);

        (code, body) = await PostAsync(gateways.Offline, "import-activation", new { offlineToken = "Zm9yZWlnbiB0b2tlbg==" });
        Assert.Equal(HttpStatusCode.BadRequest, code);
        // A token the gateway did not issue is refused with the title Import activation failed.
        Assert.Equal("Import activation failed", Json(body).GetProperty("title").GetString());

        (code, body) = await PostAsync(gateways.Offline, "export-deactivation", new { licenseKey = "1043-7HQX-K2LM" });
        Assert.Equal(HttpStatusCode.BadRequest, code);
        // A key with no registration cannot be exported for deactivation.
        Assert.Equal("License not registered", Json(body).GetProperty("detail").GetString());

        (code, _) = await PostAsync(gateways.Offline, "import-deactivation", new { offlineToken = "Zm9yZWlnbiB0b2tlbg==" });
        // For a foreign deactivation token, only the status is checked.
        Assert.Equal(HttpStatusCode.BadRequest, code);
    }
}
