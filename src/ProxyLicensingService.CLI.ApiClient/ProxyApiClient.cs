namespace ProxyLicensingService.CLI.Services.ApiClient
{
    #pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."

    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (System.Text.Json))")]
    public interface IProxyApiClient
    {
        System.Threading.Tasks.Task<AddLicenseResponse> AddAsync(AddLicenseRequest body);

        System.Threading.Tasks.Task<RemoveLicenseResponse> RemoveAsync(RemoveLicenseRequest body);

        System.Threading.Tasks.Task<RemoveAllLicensesResponse> RemoveAllAsync();

        System.Threading.Tasks.Task<SyncResponse> SyncAsync();

        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ListResponse>> ListAsync();

        System.Threading.Tasks.Task<StatusResponse> StatusAsync();

        System.Threading.Tasks.Task<ExportActivationResponse> ExportActivationRequestAsync(ExportActivationRequest body);

        System.Threading.Tasks.Task ImportActivationResponseAsync(ImportActivationRequest body);

        System.Threading.Tasks.Task<ExportDeactivationResponse> ExportDeactivationRequestAsync(ExportDeactivationRequest body);

        System.Threading.Tasks.Task ImportDeactivationResponseAsync(ImportDeactivationRequest body);
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (System.Text.Json))")]
    public partial class ProxyApiClient : IProxyApiClient
    {
        private string _baseUrl;
        private System.Net.Http.HttpClient _httpClient;
        private static System.Lazy<System.Text.Json.JsonSerializerOptions> _settings = new System.Lazy<System.Text.Json.JsonSerializerOptions>(() => new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web), true);

        public ProxyApiClient(string baseUrl, System.Net.Http.HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
        }

        public string BaseUrl
        {
            get { return _baseUrl; }
            set
            {
                _baseUrl = value;
                if (!string.IsNullOrEmpty(_baseUrl) && !_baseUrl.EndsWith("/"))
                    _baseUrl += '/';
            }
        }

        public virtual System.Threading.Tasks.Task<AddLicenseResponse> AddAsync(AddLicenseRequest body)
        {
            return SendAsync<AddLicenseResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/add", body, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<RemoveLicenseResponse> RemoveAsync(RemoveLicenseRequest body)
        {
            return SendAsync<RemoveLicenseResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/remove", body, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<RemoveAllLicensesResponse> RemoveAllAsync()
        {
            return SendAsync<RemoveAllLicensesResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/remove-all", null, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<SyncResponse> SyncAsync()
        {
            return SendAsync<SyncResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/sync", null, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ListResponse>> ListAsync()
        {
            return SendAsync<System.Collections.Generic.ICollection<ListResponse>>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/list", null, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<StatusResponse> StatusAsync()
        {
            return SendAsync<StatusResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/status", null, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<ExportActivationResponse> ExportActivationRequestAsync(ExportActivationRequest body)
        {
            return SendAsync<ExportActivationResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/export-activation", body, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task ImportActivationResponseAsync(ImportActivationRequest body)
        {
            return SendAsync<object>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/import-activation", body, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task<ExportDeactivationResponse> ExportDeactivationRequestAsync(ExportDeactivationRequest body)
        {
            return SendAsync<ExportDeactivationResponse>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/export-deactivation", body, System.Threading.CancellationToken.None);
        }

        public virtual System.Threading.Tasks.Task ImportDeactivationResponseAsync(ImportDeactivationRequest body)
        {
            return SendAsync<object>(System.Net.Http.HttpMethod.Post, "api/v1/licenses/import-deactivation", body, System.Threading.CancellationToken.None);
        }

        protected virtual async System.Threading.Tasks.Task<T> SendAsync<T>(System.Net.Http.HttpMethod method, string path, object? body, System.Threading.CancellationToken cancellationToken)
        {
            using (var request_ = new System.Net.Http.HttpRequestMessage(method, _baseUrl + path))
            {
                request_.Content = new System.Net.Http.StringContent(body == null ? "" : System.Text.Json.JsonSerializer.Serialize(body, _settings.Value));
                request_.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                using (var response_ = await _httpClient.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                    foreach (var item_ in response_.Headers)
                        headers_[item_.Key] = item_.Value;

                    var status_ = (int)response_.StatusCode;
                    var responseText_ = await response_.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    if (status_ == 200)
                    {
                        return typeof(T) == typeof(object) || string.IsNullOrEmpty(responseText_) ? default(T) : System.Text.Json.JsonSerializer.Deserialize<T>(responseText_, _settings.Value);
                    }

                    ApiErrorResponse? result_ = null;
                    try
                    {
                        result_ = System.Text.Json.JsonSerializer.Deserialize<ApiErrorResponse>(responseText_, _settings.Value);
                    }
                    catch (System.Text.Json.JsonException)
                    {
                    }

                    if (result_?.Title == null)
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);

                    throw new ApiException<ApiErrorResponse>("A server side error occurred.", status_, responseText_, headers_, result_, null);
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class AddLicenseRequest
    {
        [System.Text.Json.Serialization.JsonPropertyName("licenseKey")]
        public string LicenseKey { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("computerName")]
        public string ComputerName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class AddLicenseResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("isSuccessful")]
        public bool IsSuccessful { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class RemoveLicenseRequest
    {
        [System.Text.Json.Serialization.JsonPropertyName("licenseKey")]
        public string LicenseKey { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class RemoveLicenseResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("isSuccessful")]
        public bool IsSuccessful { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class RemoveAllLicensesResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("isSuccessful")]
        public bool IsSuccessful { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class SyncResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("isSuccessful")]
        public bool IsSuccessful { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ListResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("licenseKey")]
        public string LicenseKey { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("lastSyncTime")]
        public System.DateTime LastSyncTime { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("borrowTime")]
        public System.DateTime BorrowTime { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("syncState")]
        public SyncState SyncState { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class StatusResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("isConnectedToCloudService")]
        public bool IsConnectedToCloudService { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("warningInfos")]
        public System.Collections.Generic.ICollection<WarningInfo> WarningInfos { get; set; } = new System.Collections.ObjectModel.Collection<WarningInfo>();
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class WarningInfo
    {
        [System.Text.Json.Serialization.JsonPropertyName("licenseKey")]
        public string LicenseKey { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("syncState")]
        public SyncState SyncState { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter<SyncState>))]
    public enum SyncState
    {
        [System.Text.Json.Serialization.JsonStringEnumMemberName("onTime")]
        TokenValid = 0,

        [System.Text.Json.Serialization.JsonStringEnumMemberName("lateOnSync")]
        TokenAboutToExpire = 1,

        [System.Text.Json.Serialization.JsonStringEnumMemberName("expired")]
        TokenExpired = 2,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ExportActivationRequest
    {
        [System.Text.Json.Serialization.JsonPropertyName("licenseKey")]
        public string LicenseKey { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("computerName")]
        public string ComputerName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ExportActivationResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("offlineToken")]
        public string OfflineToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ImportActivationRequest
    {
        [System.Text.Json.Serialization.JsonPropertyName("offlineToken")]
        public string OfflineToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ExportDeactivationRequest
    {
        [System.Text.Json.Serialization.JsonPropertyName("licenseKey")]
        public string LicenseKey { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ExportDeactivationResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("offlineToken")]
        public string OfflineToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ImportDeactivationRequest
    {
        [System.Text.Json.Serialization.JsonPropertyName("offlineToken")]
        public string OfflineToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.2.0 (System.Text.Json)")]
    public partial class ApiErrorResponse
    {
        [System.Text.Json.Serialization.JsonPropertyName("title")]
        public string Title { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("detail")]
        public string Detail { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (System.Text.Json))")]
    public partial class ApiException : System.Exception
    {
        public int StatusCode { get; private set; }

        public string? Response { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public ApiException(string message, int statusCode, string? response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Exception? innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + ((response == null) ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public override string ToString()
        {
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", Response, base.ToString());
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (System.Text.Json))")]
    public partial class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string? response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, TResult result, System.Exception? innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }
    }

    #pragma warning restore 1591
}
