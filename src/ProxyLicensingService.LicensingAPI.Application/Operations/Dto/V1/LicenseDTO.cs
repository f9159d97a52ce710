/*
 * Carries a license snapshot for transport and converts two product collection types into a common
 * product list. The two From overloads differ on empty input: the LicenseProducts overload returns
 * null for both null and empty input, while the LicenseProductDTO overload returns null only for
 * null input and an empty list for empty input.
 */
using ProxyLicensingService.LicensingAPI.Application.Models.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using TalvoDor.Client.Autogeneration;
using LicensingService.Shared.Utils.Model;
namespace ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;

public class LicenseDTO
{
    public int Id { get; set; }
    public bool IsActive { get; set; }
    public int? ActivatedFeatures { get; set; }
    public string ProductName { get; set; }
    public string ArticleCode { get; set; }
    public List<LicenseProductData> Products { get; set; }
    /// <summary>
    /// LicenseType and Period are plain strings here, so they can hold values that are not enum
    /// members.
    /// </summary>
    public string LicenseType { get; set; }
    /// <summary>
    /// Defaults to "Year" when no value is assigned or deserialised.
    /// </summary>
    public string Period { get; set; } = "Year";
    public int? PagesIncludedTotal { get; set; }
    public int PagesConsumed { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool IsBlocking { get; set; }
    public int? OverUsageLimit { get; set; }
}

public class LicenseProductData
{
    public string Product { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int? PagesIncludedTotal { get; set; }
    public int PagesConsumed { get; set; }
    /// <summary>
    /// With null input the null-conditional chain yields null, and with zero products it yields an
    /// empty list.
    /// </summary>
    public static List<LicenseProductData> From(IEnumerable<LicenseProducts> products)
    {
        var enumerable = products?.Select(x => new LicenseProductData
        {
            Product = x.Product,
            ExpirationDate = x.ExpirationDate,
            PagesIncludedTotal = x.PagesIncludedTotal,
            PagesConsumed = x.PagesConsumed
        }).ToList();

        // The empty case is collapsed to null, so callers see null for both "no input" and "no
        // products"; three products give a list of three.
        return enumerable?.Count > 0 ? enumerable : null;
    }

    /// <summary>
    /// With zero items this returns an empty list, not null, because there is no count check.
    /// </summary>
    public static List<LicenseProductData> From(IEnumerable<LicenseProductDTO> products)
    {
        return products?.Select(x => new LicenseProductData
        {
            Product = x.Product,
            ExpirationDate = x.ExpirationDate,
            PagesIncludedTotal = x.PagesIncludedTotal,
            PagesConsumed = x.PagesConsumed
        }).ToList();
    }
}
