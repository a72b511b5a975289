/*
 * Settings for single sign-on with Microsoft's identity platform: cache name, login base and
 * version, redirect targets, the OpenID Connect discovery document location, and timing limits for
 * session renewal and expiry.
 */
namespace Contracts.Constants
{
    public static class SSOConstants
    {
        public const string AZURE_AD_CACHE = "AzureADCache";
        public const string URL_BASE = "https://login.microsoftonline.com/";
        public const string VERSION = "v2.0";
        public const string CLIENT_CALLBACK = "https://login.microsoftonline.com/common/oauth2/nativeclient";
        public const string CLIENT_CALLBACK_LOCALHOST = "http://localhost";
        public const string STS_DISCOVERY_ENDPOINT = "https://login.microsoftonline.com/common/v2.0/.well-known/openid-configuration";
        public const int SESSION_RENEW_TIMER_MINUTES = 5;
        public const int SSO_RENEW_MAX_CHECKS = 2;
        public const int SSO_RENEW_TIMEOUT_SECONDS = 5;
        /// <summary>
        /// The default of 20 minutes lies inside the 10 to 50 minute range set by the next two
        /// constants.
        /// </summary>
        public const int SSO_DEFAULT_SESSION_EXPIRY_MINUTES = 20;
        public const int SSO_MIN_SESSION_EXPIRY_MINUTES = 10;
        public const int SSO_MAX_SESSION_EXPIRY_MINUTES = 50;
    }
}
