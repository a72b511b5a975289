// Stand-in for the MYOB AccountRight SDK: API configuration (base URL, and the OAuth client for the cloud API).
using System;

namespace MYOB.AccountRight.SDK
{
    public class ApiConfiguration
    {
        /// <summary>
        /// When this environment variable holds a URL (e.g. http://127.0.0.1:8090), every myob.com address
        /// (the cloud API and the sign-in server) goes to that server instead.
        /// </summary>
        public const string CloudUrlVariable = "MYOB_CLOUD_URL";

        internal const string OAuthTokenUrl = "https://secure.myob.com/oauth2/v1/authorize";

        /// <summary>Local (desktop) API: no OAuth.</summary>
        public ApiConfiguration(string apiBaseUrl)
        {
            ApiBaseUrl = Redirect(apiBaseUrl);
        }

        /// <summary>Cloud API: the OAuth client that signs in, and the API address.</summary>
        public ApiConfiguration(string clientId, string clientSecret, string redirectUrl, string apiBaseUrl, bool useCompression)
            : this(apiBaseUrl)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUrl = redirectUrl;
        }

        public string ApiBaseUrl { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }
        public string RedirectUrl { get; }

        /// <summary>Points a myob.com address at the server named by MYOB_CLOUD_URL, when that is set.</summary>
        internal static string Redirect(string url)
        {
            var target = Environment.GetEnvironmentVariable(CloudUrlVariable);
            var uri = new Uri(url);
            if (string.IsNullOrWhiteSpace(target) || !uri.Host.EndsWith("myob.com", StringComparison.OrdinalIgnoreCase))
                return url;
            return target.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
