/*
 * Tells whether an ArticleCode belongs to a fixed set of product-line codes by looking it up in a
 * static HashSet, with an overload that accepts a nullable code.
 */
using System.Collections.Generic;
using System.Linq;

namespace LicensingService.Shared.Utils.Model
{
    public static class ArticleCodeExtensions
    {
        private static readonly HashSet<ArticleCode> ProductLineArticleCodes =
        [
            ArticleCode.SMARTSUITETRIAL,
            ArticleCode.SMARTSUITEEVALUATION,
            ArticleCode.SMARTSUITEDEV,
            ArticleCode.SMARTSUITEINTERNAL,
            ArticleCode.SMARTSUITERUNTIME,
            ArticleCode.SMARTSUITEOPEN,
            ArticleCode.SMARTSUITEOPENTRIAL,
            ArticleCode.SMARTSUITEOPENEVALUATION,
            ArticleCode.SMARTSUITEOPENINTERNAL
        ];

        public static bool IsProductLine(this ArticleCode articleCode)
        {
            return ProductLineArticleCodes.Contains(articleCode);
        }

        public static bool IsProductLine(this ArticleCode? articleCode)
        {
            // A null code always yields false; the cast runs only after the null check passes, so
            // it cannot throw.
            return articleCode != null && IsProductLine((ArticleCode)articleCode);
        }
    }
}
