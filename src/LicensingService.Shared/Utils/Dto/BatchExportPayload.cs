/*
 * Decodes a Base64 token holding UTF-8 JSON into a license key plus a list of endpoint and token
 * entries, and reports failure through a bool instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LicensingService.Shared.Utils.Dto
{
    public class BatchExportPayload
    {
        public string LicenseKey { get; set; }
        public List<BatchExportEntry> Entries { get; set; }

        public static bool TryDecode(string token, out BatchExportPayload payload)
        {
            payload = null;
            try
            {
                var json = Convert.FromBase64String(token);
                payload = JsonSerializer.Deserialize<BatchExportPayload>(json);
                // Success needs a non-null LicenseKey and at least one entry; when parsing works
                // but this check fails, payload keeps the parsed object rather than null.
                return payload?.LicenseKey != null && payload.Entries?.Count > 0;
            }
            catch
            {
                // Bad Base64 or malformed JSON ends here, and payload stays null.
                return false;
            }
        }
    }

    public class BatchExportEntry
    {
        public string Endpoint { get; set; }
        public string Token { get; set; }
    }

}
