namespace Contracts.Constants
{
    /// <summary>
    /// Additional Oauth2 Authentication Components and Credentials for WFM2
    /// </summary>
    public static class WFM2
    {
        /// <summary>
        /// These are setting labels looked up by exact text, spaces included.
        /// </summary>
        public const string AUTHORIZE_URL = "Authorize URL";
        public const string CLIENT_ID = "Client ID";
        public const string REDIRECT_URI = "Redirect Uri";
    }
}
