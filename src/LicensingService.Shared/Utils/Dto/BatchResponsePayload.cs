/*
 * Carries batch results back as a license key plus entries, each pairing an endpoint with a sync
 * response token, an IsError flag and an error message.
 */
using System.Collections.Generic;

namespace LicensingService.Shared.Utils.Dto
{
    public class BatchResponsePayload
    {
        public string LicenseKey { get; set; }
        public List<BatchResponseEntry> Entries { get; set; }
    }

    public class BatchResponseEntry
    {
        public string Endpoint { get; set; }
        public string SyncResponseToken { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }
    }
}
