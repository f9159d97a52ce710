/*
 * Models a stored license with its feature consumptions, its per-product data and its usage
 * counters. Both child collections start as empty lists, so new instances can be enumerated
 * without null checks.
 */
using LicensingService.Shared.Utils.Model;
using System;
using System.Collections.Generic;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Models;

public class License
{
    public int Id { get; set; }

    public bool IsActive { get; set; }
    public int? ActivatedFeatures { get; set; }
    public string ProductName { get; set; }
    /// <summary>
    /// This is a nullable ArticleCode here, while LicenseDTO carries the article code as a string.
    /// </summary>
    public ArticleCode? ArticleCode { get; set; }
    public ICollection<FeatureConsumption> FeatureConsumptions { get; set; } = new List<FeatureConsumption>();
    public ICollection<LicenseProducts> Products { get; set; } = new List<LicenseProducts>();
    public string LicenseType { get; set; }
    /// <summary>
    /// This is stored as a string defaulting to "Year", not as the Period enum.
    /// </summary>
    public string Period { get; set; } = "Year";
    public int? PagesIncludedTotal { get; set; }
    public int PagesConsumed { get; set; }
    /// <summary>
    /// This is a separate counter from PagesConsumed, and the two are not combined in this type.
    /// </summary>
    public int CachedPagesConsumed { get; set; }
    public int YearStartingConsumption { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public DateTime LastSyncTime { get; set; }
    public bool IsBlocking { get; set; }
    public int? OverUsageLimit { get; set; }
}
