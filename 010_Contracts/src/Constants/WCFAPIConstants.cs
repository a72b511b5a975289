/*
 * Holds WCF API identifiers: error-match strings, key names, a service namespace string and a
 * one-hour maximum clock skew.
 */
namespace Contracts.Constants
{
    public static class WCFAPIConstants
    {
        public const string IDENTITY_ERROR_IDENTIFIER = "identity";
        public const string SKEW_ERROR_IDENTIFIER = "skew";
        /// <summary>
        /// nameof makes each of these values equal its own constant name, e.g. "TOKEN".
        /// </summary>
        public const string TOKEN = nameof(TOKEN);
        public const string FEATURE_VERSION = nameof(FEATURE_VERSION);
        public const string SESSION_ID = nameof(SESSION_ID);
        public const string NAMESPACE = @"http://services.example";
        public const int MAX_CLOCK_SKEW_HOURS = 1;
    }
}
