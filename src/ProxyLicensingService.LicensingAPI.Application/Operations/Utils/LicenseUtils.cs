/*
 * Keeps a License entity's product list in step with product data from the licensing server, and
 * answers validity, usage-limit and remaining-page questions. Products are matched by name,
 * ignoring case, through SameProduct. MergeProducts makes the set of products equal to the new
 * list and updates expiry and included pages. SettleProductPages then recomputes each product's
 * consumed pages from the new data plus the locally cached count.
 */
using LicensingService.Shared.Utils.Model;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using LicenseType = ProxyLicensingService.LicensingAPI.Application.Models.V1.LicenseType;

namespace ProxyLicensingService.LicensingAPI.Application.Operations.Utils;

public static class LicenseUtils
{
    public static ArticleCode? ParseArticleCode(string articleCode)
    {
        // Compares against the enum's names ignoring case, so a numeric string or an unknown or
        // null name gives null instead of throwing.
        string name = Enum.GetNames<ArticleCode>().FirstOrDefault(n => string.Equals(n, articleCode, StringComparison.OrdinalIgnoreCase));
        return name == null ? null : Enum.Parse<ArticleCode>(name);
    }

    public static void MergeProducts(License license, IEnumerable<LicenseProductData> products)
    {
        // A null product list counts as empty, so every existing product is removed.
        List<LicenseProductData> newProducts = products?.ToList() ?? [];

        // ToList snapshots the products to remove, so license.Products isn't changed while it is
        // being enumerated.
        foreach (LicenseProducts removed in license.Products.Where(p => !newProducts.Any(n => SameProduct(n.Product, p.Product))).ToList())
        {
            license.Products.Remove(removed);
        }

        foreach (LicenseProductData newProduct in newProducts)
        {
            LicenseProducts existing = license.Products.FirstOrDefault(p => SameProduct(p.Product, newProduct.Product));
            if (existing == null)
            {
                license.Products.Add(new LicenseProducts
                {
                    Product = newProduct.Product,
                    LicenseId = license.Id,
                    ExpirationDate = newProduct.ExpirationDate,
                    PagesIncludedTotal = newProduct.PagesIncludedTotal,
                    PagesConsumed = newProduct.PagesConsumed
                });
                continue;
            }

            // Existing products keep their PagesConsumed and CachedPagesConsumed here; consumption
            // is recomputed by SettleProductPages.
            existing.ExpirationDate = newProduct.ExpirationDate;
            existing.PagesIncludedTotal = newProduct.PagesIncludedTotal;
        }
    }

    public static void SettleProductPages(License license, IEnumerable<LicenseProductData> newProducts, IEnumerable<ProductConsumptionData> reportedConsumption)
    {
        foreach (LicenseProducts product in license.Products)
        {
            LicenseProductData newProduct = newProducts?.FirstOrDefault(n => SameProduct(n.Product, product.Product));
            // Products with no match in the new data keep their counts unchanged.
            if (newProduct == null) { continue; }

            int reported = reportedConsumption?.FirstOrDefault(r => SameProduct(r.Product, product.Product))?.Consumption ?? 0;
            // Cached pages the server has now counted are subtracted, floored at zero. Example:
            // cached 10, reported 4 gives cached 6; with 100 consumed on the server, PagesConsumed
            // becomes 106.
            product.CachedPagesConsumed = Math.Max(product.CachedPagesConsumed - reported, 0);
            product.PagesConsumed = newProduct.PagesConsumed + product.CachedPagesConsumed;
        }
    }

    public static bool IsLicenseValid(License license)
    {
        // A null expiration date means the license never expires.
        return license.IsActive && (license.ExpirationDate == null || license.ExpirationDate >= DateTime.UtcNow);
    }

    public static bool IsLicenseUsageLimitReached(License license)
    {
        // Only blocking licenses with an included total can hit the limit, and the over-usage
        // allowance (null counts as 0) is added. Example: total 100 and allowance 20 block at 120
        // pages consumed.
        return license.IsBlocking
            && license.PagesIncludedTotal != null
            && license.PagesConsumed >= license.PagesIncludedTotal + (license.OverUsageLimit ?? 0);
    }

    public static bool BorrowTimeExpired(DateTime borrowTime)
    {
        return borrowTime < DateTime.UtcNow;
    }

    public static (int remaining, int overconsumption) GetRemainingAndOverconsumption(int? total, int consumed)
    {
        // A null total means unlimited, so nothing counts as over-consumed.
        if (total == null) { return (int.MaxValue, 0); }

        // Example: total 100 with 130 consumed gives (0, 30); with 40 consumed it gives (60, 0).
        return (Math.Max(total.Value - consumed, 0), Math.Max(consumed - total.Value, 0));
    }

    public static LicenseType GetLicenseType(string licenseType)
    {
        // Case-insensitive; null or unrecognised text falls back to Consumption.
        return Enum.TryParse(licenseType, true, out LicenseType type) ? type : LicenseType.Consumption;
    }

    public static int ReturnValueOrIntMax(int? value)
    {
        return value ?? int.MaxValue;
    }

    private static bool SameProduct(string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
