/*
 * Holds the data gathered for an offline deactivation export.
 */
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
using System.Collections.Generic;
using System;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1
{
    /// <summary>
    /// Has the same shape as the activation export, minus Action and Comment.
    /// </summary>
    public class ExportDeactivationDTO
    {
        public int LicenseId { get; set; }
        public string LicenseKey { get; set; }
        public string SystemId { get; set; }
        public DateTime Timestamp { get; set; }
        public int CachedPagesConsumed { get; set; }
        public string TokenId { get; set; }
        /// <summary>
        /// Both consumption lists are initialised to empty lists, so serialising a new instance
        /// yields empty arrays rather than nulls.
        /// </summary>
        public List<FeatureConsumptionData> FeatureConsumptionList { get; set; } = new List<FeatureConsumptionData>();
        public List<ProductConsumptionData> ProductConsumptionList { get; set; } = new List<ProductConsumptionData>();
    }
}
