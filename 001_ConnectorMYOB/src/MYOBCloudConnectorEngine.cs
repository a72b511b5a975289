/*
 * Extracts data from the cloud MYOB AccountRight API. MyExtractData reads the key and secret from
 * the connector's configuration and builds an API configuration. It gets OAuth tokens from the
 * authorisation code when the key service holds none, then creates the company file service. It
 * then calls the inherited ExtractMYOBData and returns the inherited import model.
 */
namespace ConnectorMYOB
{
    using Contracts.Data;
    using Contracts.Data.ImportModel;
    using MYOB.AccountRight.SDK;
    using MYOB.AccountRight.SDK.Services;
    using System.Collections.Generic;
    using System.Linq;

    public class MYOBCloudConnectorEngine : MYOBConnectorEngine
    {
        protected override int EngineRevision => 9;
        /// <summary>
        /// Passes every argument straight to the base engine; the manual mode settings and mapping
        /// exclusions default to null when omitted.
        /// </summary>
        public MYOBCloudConnectorEngine(
            ConnectorInfo connector_instance,
            ILogger logger,
            ConnectorRunType connector_run_type,
            List<ConnectorManualModeSetting> manual_mode_settings = null,
            List<ConnectorMappingExclusion> mapping_exclusions = null)
        :base(
            connector_instance,
            logger,
            connector_run_type,
            manual_mode_settings,
            mapping_exclusions)
        {}

        public override ModelRoot MyExtractData()
        {
            // First throws when no setting has this exact name. These names match
            // MYOBCloudDescriber.Settings but are written out here as literals, so both must
            // change together.
            string api_key = _connector_instance.configuration.First(c => c.name == "API Key").value;
            string api_secret = _connector_instance.configuration.First(c => c.name == "API Secret").value;

            _logger.LogMessage($"Setting API Configuration - Key: {api_key}", LogLevel.Debug);

            // Create an Api configuration object so we can use it to call web service methods.
            _api_configuration = new ApiConfiguration(
                api_key,
                api_secret,
                "http://desktop",
                "https://api.myob.com/accountright",
                true);

            // Generate OAuthTokens which will be required to call many web service methods.
            OAuthKeyService key_service = new OAuthKeyService();

            // The authorisation code is only read and exchanged for tokens when the key service
            // holds no response; otherwise the existing response is used as it stands.
            if (key_service.OAuthResponse == null)
            {
                string auth_code = _connector_instance.configuration.First(c => c.name == "Authorisation Code").value;
                _logger.LogMessage("Existing key store not found, attempting to generate tokens.", LogLevel.Debug);
                OAuthService oauthService = new OAuthService(_api_configuration);
                var tokens = oauthService.GetTokens(auth_code);
                key_service.OAuthResponse = tokens;
            }
            else
            {
                _logger.LogMessage("Existing key store found", LogLevel.Debug);
            }

            // This service and ExtractMYOBData receive the same key service, so they share the
            // tokens it holds.
            _company_file_service = new CompanyFileService(_api_configuration, null, key_service);

            ExtractMYOBData(key_service);

            return _import_model;
        }
    }
}
