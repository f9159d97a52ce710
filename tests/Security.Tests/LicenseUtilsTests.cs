/*
 * Exercises the gateway's pure licence helpers with in-memory models: validity and borrow expiry,
 * usage limits, remaining and over-consumed pages, merging server product data into a stored
 * licence, settling cached page counts, and parsing article codes and licence types. No database
 * or network is used.
 */
using LicensingService.Shared.Utils.Model;
using ProxyLicensingService.LicensingAPI.Application.Operations.Dto.V1;
using ProxyLicensingService.LicensingAPI.Application.Operations.Models;
using ProxyLicensingService.LicensingAPI.Application.Operations.Utils;
using Xunit;

namespace Security.Tests;

public class LicenseUtilsTests
{
    [Fact]
    public void ValidityAndBorrowTime()
    {
        // A licence with no expiration date counts as valid when it is active; inactive is invalid
        // regardless of date.
        Assert.True(LicenseUtils.IsLicenseValid(new License { IsActive = true }));
        Assert.True(LicenseUtils.IsLicenseValid(new License { IsActive = true, ExpirationDate = DateTime.UtcNow.AddDays(1) }));
        Assert.False(LicenseUtils.IsLicenseValid(new License { IsActive = true, ExpirationDate = DateTime.UtcNow.AddDays(-1) }));
        Assert.False(LicenseUtils.IsLicenseValid(new License { IsActive = false }));
        Assert.True(LicenseUtils.BorrowTimeExpired(DateTime.UtcNow.AddMinutes(-1)));
        Assert.False(LicenseUtils.BorrowTimeExpired(DateTime.UtcNow.AddMinutes(1)));
    }

    /// <summary>
    /// The limit is included plus overuse, with null overuse counted as zero, and it is reached
    /// once consumption is at or above it. For example, 100 + 20 = 120, so 119 is below and 120 is
    /// reached. A non-blocking licence or a null included total is never reached.
    /// </summary>
    [Theory]
    [InlineData(true, 100, null, 99, false)]
    [InlineData(true, 100, null, 100, true)]
    [InlineData(true, 100, 20, 119, false)]
    [InlineData(true, 100, 20, 120, true)]
    [InlineData(false, 100, null, 500, false)]
    [InlineData(true, null, null, 500, false)]
    public void UsageLimit(bool blocking, int? included, int? overUsage, int consumed, bool reached)
    {
        var license = new License { IsBlocking = blocking, PagesIncludedTotal = included, OverUsageLimit = overUsage, PagesConsumed = consumed };
        Assert.Equal(reached, LicenseUtils.IsLicenseUsageLimitReached(license));
    }

    [Fact]
    public void RemainingAndOverconsumption()
    {
        // Remaining is total minus consumed, floored at 0, and overconsumption is what passes the
        // total. For example, 100 with 125 consumed gives (0, 25). A null total means unlimited,
        // reported as int.MaxValue.
        Assert.Equal((60, 0), LicenseUtils.GetRemainingAndOverconsumption(100, 40));
        Assert.Equal((0, 25), LicenseUtils.GetRemainingAndOverconsumption(100, 125));
        Assert.Equal((int.MaxValue, 0), LicenseUtils.GetRemainingAndOverconsumption(null, 40));
        Assert.Equal(int.MaxValue, LicenseUtils.ReturnValueOrIntMax(null));
        Assert.Equal(7, LicenseUtils.ReturnValueOrIntMax(7));
    }

    [Fact]
    public void MergeProductsAddsUpdatesAndRemoves()
    {
        var license = new License { Id = 1042 };
        license.Products.Add(new LicenseProducts { Product = "ocr", PagesIncludedTotal = 10, PagesConsumed = 4, CachedPagesConsumed = 2 });
        license.Products.Add(new LicenseProducts { Product = "old", PagesIncludedTotal = 5 });

        // "OCR" matches the stored "ocr" without regard to case and keeps the stored spelling.
        // "old" is absent from the incoming list and is dropped, and "new" is added.
        LicenseUtils.MergeProducts(license,
        [
            new LicenseProductData { Product = "OCR", PagesIncludedTotal = 50, PagesConsumed = 9 },
            new LicenseProductData { Product = "new", PagesIncludedTotal = 20, PagesConsumed = 3 }
        ]);

        Assert.Equal(["new", "ocr"], license.Products.Select(p => p.Product).Order());
        var ocr = license.Products.Single(p => p.Product == "ocr");
        // An existing product takes the server's included total (50) but keeps its local consumed
        // (4) and cached (2) counts, not the server's 9.
        Assert.Equal((50, 4, 2), (ocr.PagesIncludedTotal, ocr.PagesConsumed, ocr.CachedPagesConsumed));
        var added = license.Products.Single(p => p.Product == "new");
        // A newly added product takes both counts from the server and is tied to the licence's id.
        Assert.Equal((20, 3, 1042), (added.PagesIncludedTotal, added.PagesConsumed, added.LicenseId));
    }

    [Fact]
    public void SettleProductPagesKeepsUnreportedCachedPages()
    {
        var license = new License();
        license.Products.Add(new LicenseProducts { Product = "ocr", PagesConsumed = 10, CachedPagesConsumed = 5 });
        license.Products.Add(new LicenseProducts { Product = "conv", PagesConsumed = 3, CachedPagesConsumed = 2 });

        // For each product, the reported consumption is subtracted from the cached pages, floored
        // at 0, and the server's consumed count plus what stays cached becomes the new total.
        LicenseUtils.SettleProductPages(license,
            [new LicenseProductData { Product = "ocr", PagesConsumed = 30 }, new LicenseProductData { Product = "conv", PagesConsumed = 8 }],
            [new ProductConsumptionData { Product = "ocr", Consumption = 3 }, new ProductConsumptionData { Product = "conv", Consumption = 9 }]);

        var ocr = license.Products.Single(p => p.Product == "ocr");
        // For ocr, cached 5 - reported 3 = 2, so consumed is 30 + 2 = 32.
        Assert.Equal((2, 32), (ocr.CachedPagesConsumed, ocr.PagesConsumed));
        var conv = license.Products.Single(p => p.Product == "conv");
        // For conv, reported 9 exceeds cached 2, so cached floors at 0 and consumed is 8 + 0 = 8.
        Assert.Equal((0, 8), (conv.CachedPagesConsumed, conv.PagesConsumed));
    }

    [Fact]
    public void ParseArticleCodeAndLicenseType()
    {
        // Parsing goes by the client enum's name. Unknown names, numeric strings and null all give
        // null rather than an error.
        Assert.Equal(ArticleCode.CONVSRVPRO, LicenseUtils.ParseArticleCode(TalvoDor.Client.Autogeneration.ArticleCode.Convsrvpro.ToString()));
        Assert.Null(LicenseUtils.ParseArticleCode("NOSUCHCODE"));
        Assert.Null(LicenseUtils.ParseArticleCode("13"));
        Assert.Null(LicenseUtils.ParseArticleCode(null));
        Assert.Equal(ProxyLicensingService.LicensingAPI.Application.Models.V1.LicenseType.Floating, LicenseUtils.GetLicenseType("floating"));
    }
}
