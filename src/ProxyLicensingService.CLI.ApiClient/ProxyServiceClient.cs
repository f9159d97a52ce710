/*
 * Extends the generated API client so requests use an HttpClient preset with a JSON Accept header,
 * a User-Agent from the application name and version, and an instance-token header. It also
 * retries transport failures around the base SendAsync that every endpoint method calls.
 */
using System.Net.Http.Headers;

namespace ProxyLicensingService.CLI.Services.ApiClient;

public class ProxyServiceClient : ProxyApiClient
{
    private readonly int _maxRetryAttempt;

    public ProxyServiceClient(
        string baseUrl,
        IHttpClientFactory httpClientFactory,
        string applicationVersion,
        string applicationName,
        string applicationInstanceToken,
        int maxRetryAttempt) : base(baseUrl, CreateHttpClient(httpClientFactory, applicationVersion, applicationName, applicationInstanceToken))
    {
        _maxRetryAttempt = maxRetryAttempt;
    }

    private static HttpClient CreateHttpClient(IHttpClientFactory httpClientFactory, string applicationVersion, string applicationName, string applicationInstanceToken)
    {
        var httpClient = httpClientFactory.CreateClient();
        httpClient.DefaultRequestHeaders.Accept.Clear();
        httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(applicationName, applicationVersion));
        httpClient.DefaultRequestHeaders.Add("X-Application-Instance-Token", applicationInstanceToken);
        return httpClient;
    }

    protected override async Task<T> SendAsync<T>(HttpMethod method, string path, object? body, CancellationToken cancellationToken)
    {
        // Only HttpRequestException is retried, with no delay: a limit of 2 allows three tries,
        // and then the last failure propagates. ApiException from non-200 replies is not retried.
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                return await base.SendAsync<T>(method, path, body, cancellationToken);
            }
            catch (HttpRequestException) when (attempt < _maxRetryAttempt)
            {
            }
        }
    }
}
