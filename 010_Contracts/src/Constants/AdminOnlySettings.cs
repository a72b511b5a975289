using System.Collections.Generic;

namespace Contracts.Constants
{
    public static class AdminOnlySettings
    {
        /// <summary>
        /// Every entry names a credential, token, token expiry or account identifier held for
        /// administrators. The WFM and WFM2 keys are separate sets, so each must be listed in full,
        /// and the names must match the stored setting names exactly.
        /// </summary>
        public static IReadOnlyList<string> SETTING_LIST = new List<string>()
        {
            "SMTPUser", //Mail Server
            "SMTPPassword", //Mail Server
            "GeocodeServiceUsername", //Geocode Service
            "GeocodeServicePassword", //Geocode Service
            "TotlSynergyAccessToken", //Totl Synergy OAuth 2.0 Access Token
            "TotlSynergyTokenExpiry", //Totl Synergy OAuth 2.0 Access Token Expiry
            "TotlSynergyRefreshToken", //Totl Synergy OAuth 2.0 Refresh Token
            "TotlSynergyRefreshTokenExpiry", //Totl Synergy OAuth 2.0 Refresh Token Expiry
            "AuthCertificateThumbprint", //WebServer Certificate Thumbprint
            "WFMRequestTokenCode",//QSR Flow
			"WFMAccessToken", //WFM OAuth 2.0 Access Token
            "WFMTokenExpiry", //WFM OAuth 2.0 Access Token Expiry
            "WFMRefreshToken", //WFM OAuth 2.0 Refresh Token
            "WFMTenantId",//WFM v1.1 TenantId,
            "WFM2RequestTokenCode",//QSR Processes - API updated - December 2025
            "WFM2AccessToken", //WFM OAuth 2.0 Access Token - API updated - December 2025
            "WFM2TokenExpiry", //WFM OAuth 2.0 Access Token Expiry - API updated - December 2025
            "WFM2RefreshToken", //WFM OAuth 2.0 Refresh Token - API updated - December 2025
            "WFM2AccountId" //WFM v2.0 AccountId - API updated - December 2025
        };
    }
}
