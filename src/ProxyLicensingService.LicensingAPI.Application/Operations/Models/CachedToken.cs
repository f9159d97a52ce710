/*
 * A stored token record keyed by a string Id, holding the encrypted token, its timestamp, the
 * owning license and the action that produced it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models
{
    public partial class CachedToken
    {
        [Key]
        public string Id { get; set; }
        public DateTime TimeStamp { get; set; }
        public TokenActivationAction Action { get; set; }
        public string EncryptedToken { get; set; }
        public int LicenseId { get; set; }
    }

    public enum TokenActivationAction
    {
        Add = 1,
        Extend = 2,
        /// <summary>
        /// Remove through Consume take the values 3 to 6, counting on from Extend = 2.
        /// </summary>
        Remove,
        Refresh,
        Validate,
        Consume
    }
}
