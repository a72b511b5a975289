/*
 * Describes the desktop MYOB connector: it gives its display name and adds a string setting for
 * the base API URL to the base default settings.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.ImportModel;

namespace ConnectorMYOB
{
	public class MYOBDesktopDescriber : MYOBConnectorDescriber<MYOBDesktopConnectorEngine>
	{
		public static class Settings
		{
			public const string BASE_URL = "Base API URL";
		}

		public override string GetFriendlyName()
		{
			return "MYOB AccountRight Desktop Connector";
		}

		/// <summary>
		/// The added setting's name must match the key MYOBDesktopConnectorEngine.MyExtractData
		/// looks up, because its First call throws when no setting has that name.
		/// </summary>
		public override IList<ConnectorConfigInfo> GetDefaultConfig()
		{
			var config = base.GetDefaultConfig();

			config.Add(new ConnectorConfigInfo
			{
				name = Settings.BASE_URL,
				value = "http://localhost:8090/accountright",
				type = ConnectorConfigInfoType.String,
				description = "The base URL to the MYOB AccountRight company files."
			});

			return config;
		}

		public override string GetDownloadLink()
		{
			return "http://www.vendor-downloads.example/downloads/connectors#myobdesktop";
		}
	}
}
