namespace TalvoDor.Client.Autogeneration
{
    #pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
    #pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
    #pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
    #pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
    #pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
    #pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
    #pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'int?'
    #pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"

    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LicenseAPIClient : ILicenseAPIClient
    {
        private string _baseUrl;
        private System.Net.Http.HttpClient _httpClient;
        private static System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings, true);

        public LicenseAPIClient(string baseUrl, System.Net.Http.HttpClient httpClient)
        {
            BaseUrl = baseUrl;
            _httpClient = httpClient;
        }

        private static Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            return settings;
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

        protected Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings { get { return _settings.Value; } }

        /// <summary>
        /// Returns the licenses by organizationid
        /// </summary>
        public virtual System.Threading.Tasks.Task<OrganizationConsumptionResponse> GetOrganizationConsumptionAsync(string organizationid)
        {
            return GetOrganizationConsumptionAsync(organizationid, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns the licenses by organizationid
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<OrganizationConsumptionResponse> GetOrganizationConsumptionAsync(string organizationid, System.Threading.CancellationToken cancellationToken)
        {
            if (organizationid == null)
                throw new System.ArgumentNullException("organizationid");

            var urlBuilder_ = "api/v1/organizations/" + System.Uri.EscapeDataString(ConvertToString(organizationid, System.Globalization.CultureInfo.InvariantCulture)) + "/consumption";
            return SendAsync<OrganizationConsumptionResponse>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Get license status
        /// </summary>
        public virtual System.Threading.Tasks.Task<LicenseConsumptionResponse> GetLicenseConsumptionAsync(int licenseId)
        {
            return GetLicenseConsumptionAsync(licenseId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get license status
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<LicenseConsumptionResponse> GetLicenseConsumptionAsync(int licenseId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/consumption";
            return SendAsync<LicenseConsumptionResponse>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        public virtual System.Threading.Tasks.Task<ActiveLgsOrganizationInfo> ActivelgsAsync(string organizationid)
        {
            return ActivelgsAsync(organizationid, System.Threading.CancellationToken.None);
        }

        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<ActiveLgsOrganizationInfo> ActivelgsAsync(string organizationid, System.Threading.CancellationToken cancellationToken)
        {
            if (organizationid == null)
                throw new System.ArgumentNullException("organizationid");

            var urlBuilder_ = "api/v1/organizations/" + System.Uri.EscapeDataString(ConvertToString(organizationid, System.Globalization.CultureInfo.InvariantCulture)) + "/activelgs";
            return SendAsync<ActiveLgsOrganizationInfo>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Get license registrations
        /// </summary>
        public virtual System.Threading.Tasks.Task<RegistrationsResponse> GetRegistrationsAsync(int licenseId)
        {
            return GetRegistrationsAsync(licenseId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get license registrations
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<RegistrationsResponse> GetRegistrationsAsync(int licenseId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/registrations";
            return SendAsync<RegistrationsResponse>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Add a license registration
        /// </summary>
        public virtual System.Threading.Tasks.Task<AddResponse> AddAsync(int licenseId, AddRequest body)
        {
            return AddAsync(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Add a license registration
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<AddResponse> AddAsync(int licenseId, AddRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/add";
            return SendAsync<AddResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Remove a license registration
        /// </summary>
        public virtual System.Threading.Tasks.Task<RemoveLicenseResponse> RemoveAsync(int licenseId)
        {
            return RemoveAsync(licenseId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Remove a license registration
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<RemoveLicenseResponse> RemoveAsync(int licenseId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/remove";
            return SendAsync<RemoveLicenseResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Sync a license registration
        /// </summary>
        public virtual System.Threading.Tasks.Task<SyncResponse> SyncAsync(int licenseId, SyncRequest body)
        {
            return SyncAsync(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sync a license registration
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<SyncResponse> SyncAsync(int licenseId, SyncRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/sync";
            return SendAsync<SyncResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Sync all license registrations
        /// </summary>
        public virtual System.Threading.Tasks.Task<SyncAllResponse> SyncAllAsync(SyncAllRequest body)
        {
            return SyncAllAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sync all license registrations
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<SyncAllResponse> SyncAllAsync(SyncAllRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/sync-all";
            return SendAsync<SyncAllResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Send an analytics event
        /// </summary>
        public virtual System.Threading.Tasks.Task<SendEventResponse> SendEventAsync(SendEventRequest body)
        {
            return SendEventAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Send an analytics event
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<SendEventResponse> SendEventAsync(SendEventRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/send-event";
            return SendAsync<SendEventResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Send a offline license registration sync request
        /// </summary>
        public virtual System.Threading.Tasks.Task<OfflineSyncResponse> OfflineSyncAsync(int licenseId, OfflineSyncRequest body)
        {
            return OfflineSyncAsync(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Send a offline license registration sync request
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<OfflineSyncResponse> OfflineSyncAsync(int licenseId, OfflineSyncRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/offline-sync";
            return SendAsync<OfflineSyncResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Send a offline license registration removal request
        /// </summary>
        public virtual System.Threading.Tasks.Task<OfflineRemoveResponse> OfflineRemoveAsync(int licenseId, OfflineRemoveRequest body)
        {
            return OfflineRemoveAsync(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Send a offline license registration removal request
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<OfflineRemoveResponse> OfflineRemoveAsync(int licenseId, OfflineRemoveRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/offline-remove";
            return SendAsync<OfflineRemoveResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Send batch offline license registration sync requests
        /// </summary>
        public virtual System.Threading.Tasks.Task<BatchOfflineSyncResponse> BatchOfflineSyncAsync(BatchOfflineSyncRequest body)
        {
            return BatchOfflineSyncAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Send batch offline license registration sync requests
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BatchOfflineSyncResponse> BatchOfflineSyncAsync(BatchOfflineSyncRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/batch-offline-sync";
            return SendAsync<BatchOfflineSyncResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Send batch offline license registration removal requests
        /// </summary>
        public virtual System.Threading.Tasks.Task<BatchOfflineRemoveResponse> BatchOfflineRemoveAsync(BatchOfflineRemoveRequest body)
        {
            return BatchOfflineRemoveAsync(body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Send batch offline license registration removal requests
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BatchOfflineRemoveResponse> BatchOfflineRemoveAsync(BatchOfflineRemoveRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/batch-offline-remove";
            return SendAsync<BatchOfflineRemoveResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Validate the license
        /// </summary>
        public virtual System.Threading.Tasks.Task<ValidationResponse> ValidateAsync(int licenseId)
        {
            return ValidateAsync(licenseId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Validate the license
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<ValidationResponse> ValidateAsync(int licenseId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/validate";
            return SendAsync<ValidationResponse>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Consume usage of v2 protocol
        /// </summary>
        public virtual System.Threading.Tasks.Task<ConsumeResponse> ConsumeAsync(int licenseId, ConsumeRequest body)
        {
            return ConsumeAsync(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Consume usage of v2 protocol
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<ConsumeResponse> ConsumeAsync(int licenseId, ConsumeRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/consume";
            return SendAsync<ConsumeResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Receive usage data
        /// </summary>
        public virtual System.Threading.Tasks.Task<UsageDataResponse> UsageDataAsync()
        {
            return UsageDataAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Receive usage data
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<UsageDataResponse> UsageDataAsync(System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/usage-data";
            return SendAsync<UsageDataResponse>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Receive aggregated usage data
        /// </summary>
        public virtual System.Threading.Tasks.Task<UsageDataTotalResponse> UsageDataTotalAsync()
        {
            return UsageDataTotalAsync(System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Receive aggregated usage data
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<UsageDataTotalResponse> UsageDataTotalAsync(System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/usage-data-total";
            return SendAsync<UsageDataTotalResponse>(System.Net.Http.HttpMethod.Get, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Initialize PDF Viewer requests for this license
        /// </summary>
        public virtual System.Threading.Tasks.Task<InitializeResponse> InitializeAsync(int licenseId)
        {
            return InitializeAsync(licenseId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Initialize PDF Viewer requests for this license
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<InitializeResponse> InitializeAsync(int licenseId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/initialize";
            return SendAsync<InitializeResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, null, cancellationToken);
        }

        /// <summary>
        /// Consume usage (v4)
        /// </summary>
        public virtual System.Threading.Tasks.Task<ViewerConsumeResponse> Consume2Async(int licenseId, ViewerConsumeRequest body)
        {
            return Consume2Async(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Consume usage (v4)
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<ViewerConsumeResponse> Consume2Async(int licenseId, ViewerConsumeRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/consume2";
            return SendAsync<ViewerConsumeResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        /// <summary>
        /// Sends heartbeat data to PSP licensing service
        /// </summary>
        public virtual System.Threading.Tasks.Task<HeartbeatResponse> HeartbeatAsync(int licenseId, HeartbeatRequest body)
        {
            return HeartbeatAsync(licenseId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Sends heartbeat data to PSP licensing service
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<HeartbeatResponse> HeartbeatAsync(int licenseId, HeartbeatRequest body, System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new System.ArgumentNullException("body");

            var urlBuilder_ = "api/v1/licenses/" + System.Uri.EscapeDataString(ConvertToString(licenseId, System.Globalization.CultureInfo.InvariantCulture)) + "/heartbeat";
            return SendAsync<HeartbeatResponse>(System.Net.Http.HttpMethod.Post, urlBuilder_, body, cancellationToken);
        }

        protected virtual async System.Threading.Tasks.Task<T> SendAsync<T>(System.Net.Http.HttpMethod method, string urlBuilder_, object body, System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage(method, new System.Uri(BaseUrl + urlBuilder_, System.UriKind.RelativeOrAbsolute)))
            {
                if (body != null)
                {
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                }
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                using (var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                    foreach (var item_ in response_.Headers)
                        headers_[item_.Key] = item_.Value;
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = (int)response_.StatusCode;
                    var responseText_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    if (status_ >= 200 && status_ < 300)
                    {
                        try
                        {
                            var result_ = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText_, JsonSerializerSettings);
                            if (result_ == null)
                                throw new ApiException("Response was null which was not expected.", status_, responseText_, headers_, null);
                            return result_;
                        }
                        catch (Newtonsoft.Json.JsonException exception)
                        {
                            var message = "Could not deserialize the response body string as " + typeof(T).FullName + ".";
                            throw new ApiException(message, status_, responseText_, headers_, exception);
                        }
                    }

                    ApiErrorResponse error_ = null;
                    try
                    {
                        var token_ = Newtonsoft.Json.Linq.JToken.Parse(responseText_);
                        if (token_.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                            error_ = token_.ToObject<ApiErrorResponse>(Newtonsoft.Json.JsonSerializer.Create(JsonSerializerSettings));
                    }
                    catch (Newtonsoft.Json.JsonException)
                    {
                    }
                    if (error_ != null)
                        throw new ApiException<ApiErrorResponse>("A server side error occurred.", status_, responseText_, headers_, error_, null);
                    throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                }
            }
        }

        private string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
                return "";
            var result = System.Convert.ToString(value, cultureInfo);
            return result == null ? "" : result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ApiException : System.Exception
    {
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public ApiException(string message, int statusCode, string response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Exception innerException)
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

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, TResult result, System.Exception innerException)
            : base(message, statusCode, response, headers, innerException)
        {
            Result = result;
        }
    }
}

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore  612
#pragma warning restore 1573
#pragma warning restore 1591
#pragma warning restore 8073
#pragma warning restore 3016
