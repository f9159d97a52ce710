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

    /// <summary>
    /// The article code
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum ArticleCode
    {
        [System.Runtime.Serialization.EnumMember(Value = "pdfsdktrial")]
        Pdfsdktrial = 0,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdktest")]
        Pdfsdktest = 1,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkstart")]
        Pdfsdkstart = 2,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkpro")]
        Pdfsdkpro = 3,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkbiz")]
        Pdfsdkbiz = 4,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkent")]
        Pdfsdkent = 5,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkup")]
        Pdfsdkup = 6,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkdev")]
        Pdfsdkdev = 7,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkgrow")]
        Pdfsdkgrow = 8,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkoem")]
        Pdfsdkoem = 9,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvtrial")]
        Convsrvtrial = 10,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvtest")]
        Convsrvtest = 11,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvstart")]
        Convsrvstart = 12,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvpro")]
        Convsrvpro = 13,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvbiz")]
        Convsrvbiz = 14,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvent")]
        Convsrvent = 15,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvoem")]
        Convsrvoem = 16,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvinternal")]
        Convsrvinternal = 17,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkinternal")]
        Pdfsdkinternal = 18,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewerwatermarked")]
        Pdfviewerwatermarked = 19,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewerfreemium")]
        Pdfviewerfreemium = 20,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewerruntime")]
        Pdfviewerruntime = 21,

        [System.Runtime.Serialization.EnumMember(Value = "pdfvieweropen")]
        Pdfvieweropen = 22,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewerinternal")]
        Pdfviewerinternal = 23,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkfree")]
        Pdfsdkfree = 24,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvtest")]
        Ocrsrvtest = 25,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvpro")]
        Ocrsrvpro = 26,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvinternal")]
        Ocrsrvinternal = 27,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkevaluation")]
        Pdfsdkevaluation = 28,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkruntime")]
        Pdfsdkruntime = 29,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkopen")]
        Pdfsdkopen = 30,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkopentrial")]
        Pdfsdkopentrial = 31,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkopenevaluation")]
        Pdfsdkopenevaluation = 32,

        [System.Runtime.Serialization.EnumMember(Value = "pdfsdkopeninternal")]
        Pdfsdkopeninternal = 33,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvevaluation")]
        Convsrvevaluation = 34,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvdev")]
        Convsrvdev = 35,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvruntime")]
        Convsrvruntime = 36,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvopen")]
        Convsrvopen = 37,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvopentrial")]
        Convsrvopentrial = 38,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvopenevaluation")]
        Convsrvopenevaluation = 39,

        [System.Runtime.Serialization.EnumMember(Value = "convsrvopeninternal")]
        Convsrvopeninternal = 40,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewertrial")]
        Pdfviewertrial = 41,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewerevaluation")]
        Pdfviewerevaluation = 42,

        [System.Runtime.Serialization.EnumMember(Value = "pdfviewerdev")]
        Pdfviewerdev = 43,

        [System.Runtime.Serialization.EnumMember(Value = "pdfvieweropentrial")]
        Pdfvieweropentrial = 44,

        [System.Runtime.Serialization.EnumMember(Value = "pdfvieweropenevaluation")]
        Pdfvieweropenevaluation = 45,

        [System.Runtime.Serialization.EnumMember(Value = "pdfvieweropeninternal")]
        Pdfvieweropeninternal = 46,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvtrial")]
        Ocrsrvtrial = 47,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvevaluation")]
        Ocrsrvevaluation = 48,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvdev")]
        Ocrsrvdev = 49,

        [System.Runtime.Serialization.EnumMember(Value = "ocrsrvruntime")]
        Ocrsrvruntime = 50,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvtrial")]
        Rdctsrvtrial = 51,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvevaluation")]
        Rdctsrvevaluation = 52,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvdev")]
        Rdctsrvdev = 53,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvinternal")]
        Rdctsrvinternal = 54,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvruntime")]
        Rdctsrvruntime = 55,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvopen")]
        Rdctsrvopen = 56,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvopentrial")]
        Rdctsrvopentrial = 57,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvopenevaluation")]
        Rdctsrvopenevaluation = 58,

        [System.Runtime.Serialization.EnumMember(Value = "rdctsrvopeninternal")]
        Rdctsrvopeninternal = 59,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuitetrial")]
        Smartsuitetrial = 60,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteevaluation")]
        Smartsuiteevaluation = 61,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuitedev")]
        Smartsuitedev = 62,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteinternal")]
        Smartsuiteinternal = 63,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteruntime")]
        Smartsuiteruntime = 64,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteopen")]
        Smartsuiteopen = 65,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteopentrial")]
        Smartsuiteopentrial = 66,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteopenevaluation")]
        Smartsuiteopenevaluation = 67,

        [System.Runtime.Serialization.EnumMember(Value = "smartsuiteopeninternal")]
        Smartsuiteopeninternal = 68,

    }

    /// <summary>
    /// The licensing web api
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface ILicenseAPIClient
    {

        /// <summary>
        /// Returns the licenses by organizationid
        /// </summary>
        System.Threading.Tasks.Task<OrganizationConsumptionResponse> GetOrganizationConsumptionAsync(string organizationid);
        
        /// <summary>
        /// Returns the licenses by organizationid
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<OrganizationConsumptionResponse> GetOrganizationConsumptionAsync(string organizationid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get license status
        /// </summary>
        System.Threading.Tasks.Task<LicenseConsumptionResponse> GetLicenseConsumptionAsync(int licenseId);
        
        /// <summary>
        /// Get license status
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<LicenseConsumptionResponse> GetLicenseConsumptionAsync(int licenseId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ActiveLgsOrganizationInfo> ActivelgsAsync(string organizationid);
        
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<ActiveLgsOrganizationInfo> ActivelgsAsync(string organizationid, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get license registrations
        /// </summary>
        System.Threading.Tasks.Task<RegistrationsResponse> GetRegistrationsAsync(int licenseId);
        
        /// <summary>
        /// Get license registrations
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<RegistrationsResponse> GetRegistrationsAsync(int licenseId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Add a license registration
        /// </summary>
        /// <param name="body">Registration to add</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<AddResponse> AddAsync(int licenseId, AddRequest body);
        
        /// <summary>
        /// Add a license registration
        /// </summary>
        /// <param name="body">Registration to add</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<AddResponse> AddAsync(int licenseId, AddRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Remove a license registration
        /// </summary>
        System.Threading.Tasks.Task<RemoveLicenseResponse> RemoveAsync(int licenseId);
        
        /// <summary>
        /// Remove a license registration
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<RemoveLicenseResponse> RemoveAsync(int licenseId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Sync a license registration
        /// </summary>
        /// <param name="body">Sync request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<SyncResponse> SyncAsync(int licenseId, SyncRequest body);
        
        /// <summary>
        /// Sync a license registration
        /// </summary>
        /// <param name="body">Sync request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<SyncResponse> SyncAsync(int licenseId, SyncRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Sync all license registrations
        /// </summary>
        /// <param name="body">Sync request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<SyncAllResponse> SyncAllAsync(SyncAllRequest body);
        
        /// <summary>
        /// Sync all license registrations
        /// </summary>
        /// <param name="body">Sync request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<SyncAllResponse> SyncAllAsync(SyncAllRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send an analytics event
        /// </summary>
        /// <param name="body">Event send request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<SendEventResponse> SendEventAsync(SendEventRequest body);
        
        /// <summary>
        /// Send an analytics event
        /// </summary>
        /// <param name="body">Event send request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<SendEventResponse> SendEventAsync(SendEventRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send a offline license registration sync request
        /// </summary>
        /// <param name="body">Offline sync request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<OfflineSyncResponse> OfflineSyncAsync(int licenseId, OfflineSyncRequest body);
        
        /// <summary>
        /// Send a offline license registration sync request
        /// </summary>
        /// <param name="body">Offline sync request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<OfflineSyncResponse> OfflineSyncAsync(int licenseId, OfflineSyncRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send a offline license registration removal request
        /// </summary>
        /// <param name="body">Offline remove request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<OfflineRemoveResponse> OfflineRemoveAsync(int licenseId, OfflineRemoveRequest body);
        
        /// <summary>
        /// Send a offline license registration removal request
        /// </summary>
        /// <param name="body">Offline remove request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<OfflineRemoveResponse> OfflineRemoveAsync(int licenseId, OfflineRemoveRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send batch offline license registration sync requests
        /// </summary>
        /// <param name="body">Batch offline sync request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BatchOfflineSyncResponse> BatchOfflineSyncAsync(BatchOfflineSyncRequest body);
        
        /// <summary>
        /// Send batch offline license registration sync requests
        /// </summary>
        /// <param name="body">Batch offline sync request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BatchOfflineSyncResponse> BatchOfflineSyncAsync(BatchOfflineSyncRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send batch offline license registration removal requests
        /// </summary>
        /// <param name="body">Batch offline remove request</param>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BatchOfflineRemoveResponse> BatchOfflineRemoveAsync(BatchOfflineRemoveRequest body);
        
        /// <summary>
        /// Send batch offline license registration removal requests
        /// </summary>
        /// <param name="body">Batch offline remove request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>OK</returns>
        System.Threading.Tasks.Task<BatchOfflineRemoveResponse> BatchOfflineRemoveAsync(BatchOfflineRemoveRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Validate the license
        /// </summary>
        System.Threading.Tasks.Task<ValidationResponse> ValidateAsync(int licenseId);
        
        /// <summary>
        /// Validate the license
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<ValidationResponse> ValidateAsync(int licenseId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Consume usage of v2 protocol <br/> This endpoint is legacy in v4
        /// </summary>
        /// <param name="body">The consumption request</param>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<ConsumeResponse> ConsumeAsync(int licenseId, ConsumeRequest body);
        
        /// <summary>
        /// Consume usage of v2 protocol <br/> This endpoint is legacy in v4
        /// </summary>
        /// <param name="body">The consumption request</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<ConsumeResponse> ConsumeAsync(int licenseId, ConsumeRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Receive usage data
        /// </summary>
        System.Threading.Tasks.Task<UsageDataResponse> UsageDataAsync();
        
        /// <summary>
        /// Receive usage data
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<UsageDataResponse> UsageDataAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Receive aggregated usage data
        /// </summary>
        System.Threading.Tasks.Task<UsageDataTotalResponse> UsageDataTotalAsync();
        
        /// <summary>
        /// Receive aggregated usage data
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<UsageDataTotalResponse> UsageDataTotalAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Initialize PDF Viewer requests for this license. Allows successful offline validation.
        /// </summary>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<InitializeResponse> InitializeAsync(int licenseId);
        
        /// <summary>
        /// Initialize PDF Viewer requests for this license. Allows successful offline validation.
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<InitializeResponse> InitializeAsync(int licenseId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Consume usage <br/> Should be used from v4 on with all v4 licensing systems, including the LicensingSDK and the LicensingModule. Should not be used for v2, v3 SDKs/Servers
        /// </summary>
        /// <param name="body">Body</param>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<ViewerConsumeResponse> Consume2Async(int licenseId, ViewerConsumeRequest body);
        
        /// <summary>
        /// Consume usage <br/> Should be used from v4 on with all v4 licensing systems, including the LicensingSDK and the LicensingModule. Should not be used for v2, v3 SDKs/Servers
        /// </summary>
        /// <param name="body">Body</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<ViewerConsumeResponse> Consume2Async(int licenseId, ViewerConsumeRequest body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Sends heartbeat data to PSP licensing service <br/> NOTE: This is a legacy endpoint used for v3 PDF Viewer license heartbeat functionality.
        /// </summary>
        /// <param name="body">Body</param>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<HeartbeatResponse> HeartbeatAsync(int licenseId, HeartbeatRequest body);
        
        /// <summary>
        /// Sends heartbeat data to PSP licensing service <br/> NOTE: This is a legacy endpoint used for v3 PDF Viewer license heartbeat functionality.
        /// </summary>
        /// <param name="body">Body</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        /// <returns>A OK response</returns>
        System.Threading.Tasks.Task<HeartbeatResponse> HeartbeatAsync(int licenseId, HeartbeatRequest body, System.Threading.CancellationToken cancellationToken);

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
