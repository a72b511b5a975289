/*
 * Fixed timer and send intervals plus fallback text for e-mail digests.
 */
namespace Contracts.Constants
{
    public static class EmailDigestConstants
    {
        public const int TIMER_INTERVAL = 60000;
        public const int SEND_EMAIL_INTERVAL = 10;
        public const string STOCK_DIGEST = "No Digest Set.";
    }
}
