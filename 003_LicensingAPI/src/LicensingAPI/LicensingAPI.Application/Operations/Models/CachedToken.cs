using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models
{
    public class CachedToken
    {
        public string Id { get; set; }
        public string Token { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public enum TokenActivationAction
    {
        Add = 1,
        Extend = 2,
        Remove = 3
    }
}
