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

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ApiErrorResponse
    {
        [Newtonsoft.Json.JsonProperty("title", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Title { get; set; }

        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Status { get; set; }

        [Newtonsoft.Json.JsonProperty("detail", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Detail { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SyncRequest
    {
        [Newtonsoft.Json.JsonProperty("consumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Consumption { get; set; }

        [Newtonsoft.Json.JsonProperty("featureConsumptionList", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<FeatureConsumptionData> FeatureConsumptionList { get; set; }

        [Newtonsoft.Json.JsonProperty("productConsumptionList", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<ProductConsumptionData> ProductConsumptionList { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class FeatureConsumptionData
    {
        [Newtonsoft.Json.JsonProperty("feature", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Feature { get; set; }

        [Newtonsoft.Json.JsonProperty("consumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Consumption { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ProductConsumptionData
    {
        [Newtonsoft.Json.JsonProperty("product", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Product { get; set; }

        [Newtonsoft.Json.JsonProperty("consumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Consumption { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SyncResponse
    {
        [Newtonsoft.Json.JsonProperty("token", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonProperty("action", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SyncResponseAction Action { get; set; }

        [Newtonsoft.Json.JsonProperty("consumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Consumption { get; set; }

        [Newtonsoft.Json.JsonProperty("borrowTime", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BorrowTime { get; set; }

        [Newtonsoft.Json.JsonProperty("license", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public LicenseData License { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LicenseData
    {
        [Newtonsoft.Json.JsonProperty("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("isActive", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsActive { get; set; }

        [Newtonsoft.Json.JsonProperty("activatedFeatures", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ActivatedFeatures { get; set; }

        [Newtonsoft.Json.JsonProperty("productName", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProductName { get; set; }

        [Newtonsoft.Json.JsonProperty("articleCode", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ArticleCode ArticleCode { get; set; }

        [Newtonsoft.Json.JsonProperty("licenseType", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LicenseType { get; set; }

        [Newtonsoft.Json.JsonProperty("period", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Period { get; set; }

        [Newtonsoft.Json.JsonProperty("pagesIncludedTotal", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PagesIncludedTotal { get; set; }

        [Newtonsoft.Json.JsonProperty("pagesConsumed", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int PagesConsumed { get; set; }

        [Newtonsoft.Json.JsonProperty("expirationDate", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? ExpirationDate { get; set; }

        [Newtonsoft.Json.JsonProperty("isBlocking", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsBlocking { get; set; }

        [Newtonsoft.Json.JsonProperty("overUsageLimit", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? OverUsageLimit { get; set; }

        [Newtonsoft.Json.JsonProperty("products", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<LicenseProductDTO> Products { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LicenseProductDTO
    {
        [Newtonsoft.Json.JsonProperty("product", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Product { get; set; }

        [Newtonsoft.Json.JsonProperty("expirationDate", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? ExpirationDate { get; set; }

        [Newtonsoft.Json.JsonProperty("pagesIncludedTotal", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? PagesIncludedTotal { get; set; }

        [Newtonsoft.Json.JsonProperty("pagesConsumed", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int PagesConsumed { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SyncAllRequest
    {
        [Newtonsoft.Json.JsonProperty("licenseConsumptionList", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<SyncAllLicenseData> LicenseConsumptionList { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SyncAllLicenseData
    {
        [Newtonsoft.Json.JsonProperty("licenseId", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int LicenseId { get; set; }

        [Newtonsoft.Json.JsonProperty("consumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Consumption { get; set; }

        [Newtonsoft.Json.JsonProperty("featureConsumptionList", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<FeatureConsumptionData> FeatureConsumptionList { get; set; }

        [Newtonsoft.Json.JsonProperty("productConsumptionList", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<ProductConsumptionData> ProductConsumptionList { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SyncAllResponse
    {
        [Newtonsoft.Json.JsonProperty("syncResponseList", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<SyncAllResponseItem> SyncResponseList { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SyncAllResponseItem
    {
        [Newtonsoft.Json.JsonProperty("isError", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsError { get; set; }

        [Newtonsoft.Json.JsonProperty("syncResponse", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public SyncResponse SyncResponse { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SendEventRequest
    {
        [Newtonsoft.Json.JsonProperty("lgsInstanceEventType", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public LgsLifecycleEventType LgsInstanceEventType { get; set; }

        [Newtonsoft.Json.JsonProperty("isDocker", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsDocker { get; set; }

        [Newtonsoft.Json.JsonProperty("isSnap", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsSnap { get; set; }

        [Newtonsoft.Json.JsonProperty("lgsOperatingSystem", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LgsOperatingSystem { get; set; }

        [Newtonsoft.Json.JsonProperty("lgsVersion", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LgsVersion { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OfflineSyncRequest
    {
        [Newtonsoft.Json.JsonProperty("syncRequestToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncRequestToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OfflineRemoveRequest
    {
        [Newtonsoft.Json.JsonProperty("syncRequestToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncRequestToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OfflineSyncResponse
    {
        [Newtonsoft.Json.JsonProperty("syncResponseToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncResponseToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OfflineRemoveResponse
    {
        [Newtonsoft.Json.JsonProperty("syncResponseToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncResponseToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineSyncRequest
    {
        [Newtonsoft.Json.JsonProperty("syncRequestTokens", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<BatchOfflineSyncItem> SyncRequestTokens { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineSyncItem
    {
        [Newtonsoft.Json.JsonProperty("syncRequestToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncRequestToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineRemoveRequest
    {
        [Newtonsoft.Json.JsonProperty("removeRequestTokens", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<BatchOfflineRemoveItem> RemoveRequestTokens { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineRemoveItem
    {
        [Newtonsoft.Json.JsonProperty("syncRequestToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncRequestToken { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineSyncResponse
    {
        [Newtonsoft.Json.JsonProperty("results", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<BatchOfflineResultItem> Results { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineRemoveResponse
    {
        [Newtonsoft.Json.JsonProperty("results", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<BatchOfflineResultItem> Results { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class BatchOfflineResultItem
    {
        [Newtonsoft.Json.JsonProperty("syncResponseToken", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string SyncResponseToken { get; set; }

        [Newtonsoft.Json.JsonProperty("isError", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsError { get; set; }

        [Newtonsoft.Json.JsonProperty("errorMessage", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ErrorMessage { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class AddRequest
    {
        [Newtonsoft.Json.JsonProperty("licenseKey", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LicenseKey { get; set; }

        [Newtonsoft.Json.JsonProperty("computerName", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ComputerName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class AddResponse
    {
        [Newtonsoft.Json.JsonProperty("token", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonProperty("license", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public LicenseData License { get; set; }

        [Newtonsoft.Json.JsonProperty("borrowTime", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string BorrowTime { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class RemoveLicenseResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class OrganizationConsumptionResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class LicenseConsumptionResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ActiveLgsOrganizationInfo
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class RegistrationsResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SendEventResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ValidationResponse
    {
        [Newtonsoft.Json.JsonProperty("features", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Features { get; set; }

        [Newtonsoft.Json.JsonProperty("product", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Product { get; set; }

        [Newtonsoft.Json.JsonProperty("products", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<LicenseProductDTO> Products { get; set; }

        [Newtonsoft.Json.JsonProperty("licenseType", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string LicenseType { get; set; }

        [Newtonsoft.Json.JsonProperty("endDate", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime? EndDate { get; set; }

        [Newtonsoft.Json.JsonProperty("period", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Period { get; set; }

        [Newtonsoft.Json.JsonProperty("total", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Total { get; set; }

        [Newtonsoft.Json.JsonProperty("remaining", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Remaining { get; set; }

        [Newtonsoft.Json.JsonProperty("overconsumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Overconsumption { get; set; }

        [Newtonsoft.Json.JsonProperty("token", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Token { get; set; }

        [Newtonsoft.Json.JsonProperty("isValid", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsValid { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ConsumeRequest
    {
        [Newtonsoft.Json.JsonProperty("consumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Consumption { get; set; }

        [Newtonsoft.Json.JsonProperty("product", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Product { get; set; }

        [Newtonsoft.Json.JsonProperty("featureConsumptions", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, int> FeatureConsumptions { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ConsumeResponse
    {
        [Newtonsoft.Json.JsonProperty("total", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Total { get; set; }

        [Newtonsoft.Json.JsonProperty("remaining", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Remaining { get; set; }

        [Newtonsoft.Json.JsonProperty("overconsumption", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Overconsumption { get; set; }

        [Newtonsoft.Json.JsonProperty("token", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Token { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class UsageDataResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class UsageDataTotalResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class InitializeResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ViewerConsumeRequest
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class ViewerConsumeResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class HeartbeatRequest
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class HeartbeatResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum SyncResponseAction
    {
        [System.Runtime.Serialization.EnumMember(Value = "update")]
        Update = 0,

        [System.Runtime.Serialization.EnumMember(Value = "remove")]
        Remove = 1,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.1.0.0 (NJsonSchema v11.0.2.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum LgsLifecycleEventType
    {
        [System.Runtime.Serialization.EnumMember(Value = "starting")]
        Starting = 0,

        [System.Runtime.Serialization.EnumMember(Value = "stopping")]
        Stopping = 1,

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
