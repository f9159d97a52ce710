/*
 * Extends the generated API client by handing it an HttpClient whose default headers accept JSON
 * and carry the encrypted Authorization value. The header is built once, when the client is
 * constructed.
 */
using TalvoDor.Client.Autogeneration;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace TalvoDor.Client
{
    public class LicensingServiceClient : LicenseAPIClient
    {
        private static readonly IHeaderFactory HeaderFactory = new HeaderFactory();

        public LicensingServiceClient(
            string baseUrl,
            IHttpClientFactory httpClientFactory,
            string version,
            string systemId,
            string token,
            int licenseId, Action<HttpClient>? configure = null) : base(baseUrl, CreateHttpClient(httpClientFactory, version, systemId, token, licenseId, configure))
        {
        }

        private static HttpClient CreateHttpClient(IHttpClientFactory httpClientFactory, string version, string systemId, string token, int licenseId, Action<HttpClient>? configure)
        {
            var httpClient = httpClientFactory.CreateClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The header, with the expiry inside it, is computed once for each client and is not
            // rebuilt for later requests.
            httpClient.DefaultRequestHeaders.Add("Authorization", HeaderFactory.CreateHeader(version, systemId, token, licenseId.ToString()));
            // This runs last, so the caller's callback can add to or replace the defaults set
            // above.
            configure?.Invoke(httpClient);
            return httpClient;
        }
    }
}
