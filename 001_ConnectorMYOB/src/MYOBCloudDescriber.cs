/*
 * Describes the cloud MYOB connector. It gives the connector its name and download link, and
 * appends the authorisation code, API key and API secret settings to the core settings from the
 * base describer. MYOBCloudConnectorEngine reads these settings back by name.
 */
using System.Collections.Generic;
using Contracts.Data;

namespace ConnectorMYOB
{
    public class MYOBCloudDescriber : MYOBConnectorDescriber<MYOBCloudConnectorEngine>
    {
        /// <summary>
        /// The engine looks these names up with literal strings, so renaming one here without
        /// changing it there makes the lookup fail.
        /// </summary>
        public static class Settings
        {
            public const string AUTH_CODE = "Authorisation Code";
            public const string API_KEY = "API Key";
            public const string API_SECRET = "API Secret";
        }

        public override string GetFriendlyName()
        {
            return "MYOB AccountRight Cloud Connector";
        }

        public override IList<ConnectorConfigInfo> GetDefaultConfig()
        {
            // Starts from the base list, so the cloud settings come after the core username,
            // password, company file and filter settings.
            var config = base.GetDefaultConfig();

            config.Add(new ConnectorConfigInfo()
            {
                name = Settings.AUTH_CODE,
                value = "Click 'Authorise' to generate code",
                type = ConnectorConfigInfoType.String,
                description = "The authorisation code to connect to the cloud. After entering the key and secret, select 'Authorise' to generate."
            });

            config.Add(new ConnectorConfigInfo()
            {
                name = Settings.API_KEY,
                value = "",
                type = ConnectorConfigInfoType.Password,
                description = "The MYOB API Key."
            });

            config.Add(new ConnectorConfigInfo()
            {
                name = Settings.API_SECRET,
                value = "",
                type = ConnectorConfigInfoType.Password,
                description = "The MYOB API Secret."
            });

            return config;
        }

        public override string GetDownloadLink()
        {
            return "http://www.connector-downloads.example/downloads/connectors#myobcloud";
        }
    }
}
