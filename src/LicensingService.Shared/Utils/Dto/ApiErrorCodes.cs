/*
 * Exposes a fixed set of snake_case error code strings as get-only static properties, each
 * initialized once, so callers can compare against one shared value instead of repeating the
 * literal text.
 */
namespace LicensingService.Shared.Utils.Dto
{
    public static class ApiErrorCodes
    {
        public static string LicenseNotFound { get; } = "license_not_found";
        public static string LicenseNotValid { get; } = "license_not_valid";
        public static string CreditLimitReached { get; } = "credit_limit_reached";
        public static string SessionError { get; } = "session_error";
        public static string SessionLimitReached { get; } = "session_limit_reached";
        public static string PagesLimitReached { get; } = "pages_limit_reached";
        public static string ProductMissing { get; } = "product_missing";
        public static string ProductNotEnabled { get; } = "product_not_enabled";
        public static string ProductExpired { get; } = "product_expired";
        /// <summary>
        /// This code is distinct from PagesLimitReached, so a caller matching one string will not
        /// match the other.
        /// </summary>
        public static string ProductPagesLimitReached { get; } = "product_pages_limit_reached";
        public static string BorrowTimeExpired { get; } = "borrow_time_expired";
    }
}
