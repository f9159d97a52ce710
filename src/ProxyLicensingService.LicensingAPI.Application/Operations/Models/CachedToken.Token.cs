/*
 * Adds a token string and its creation timestamp to the partial CachedToken type.
 */
using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models
{
    public partial class CachedToken
    {
        public string Token { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
