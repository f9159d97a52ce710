using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TalvoDor.Client;
using TalvoDor.Client.Autogeneration;
using Xunit;

namespace Security.Tests;

public class LicensingServiceClientTests
{
    /// <summary>
    /// Builds a minimal container with only the HTTP client factory registered, which is enough for
    /// the client.
    /// </summary>
    private static IHttpClientFactory Factory() =>
        new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();

    [Fact]
    public async Task CallsToTheLicenceServerStandInSurfaceItsRefusal()
    {
        using var standIn = new StandIn();
        var client = new LicensingServiceClient(standIn.Url, Factory(), "1.0.0", "system-1", HeaderFactory.CreateRandomToken(), 1042);

        var calls = new Func<Task>[]
        {
            () => client.SyncAsync(1042, new SyncRequest { Consumption = 3, FeatureConsumptionList = [], ProductConsumptionList = [] }),
            () => client.AddAsync(1042, new AddRequest()),
            () => client.ValidateAsync(1042),
            () => client.SendEventAsync(new SendEventRequest { LgsInstanceEventType = LgsLifecycleEventType.Starting }),
        };
        foreach (var call in calls)
        {
            var refusal = await Assert.ThrowsAsync<ApiException<ApiErrorResponse>>(call);
            Assert.Equal(403, refusal.StatusCode);
            Assert.Equal("License refused", refusal.Result.Title);
            Assert.Equal(403, refusal.Result.Status);
        }
    }

    /// <summary>
    /// Answers every request with the same status and a JSON-typed body, without touching the
    /// network.
    /// </summary>
    private sealed class FixedAnswer(HttpStatusCode status, string body) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    [Fact]
    public async Task AFailureWithoutAnErrorBodyStaysAPlainApiException()
    {
        // The base address points at port 1 but is never contacted, because the handler answers
        // every request.
        var plain = await Assert.ThrowsAsync<ApiException>(() =>
            new LicenseAPIClient("http://127.0.0.1:1/", new HttpClient(new FixedAnswer(HttpStatusCode.BadGateway, "upstream down"))).ValidateAsync(7));
        Assert.Equal(502, plain.StatusCode);
        // The unparsed body stays available as the raw response text.
        Assert.Equal("upstream down", plain.Response);
    }
}
