/*
 * Creates AzureADConfig, the only SSOConfig type handled here, for the shared converter base;
 * SSOConfig itself and any other name throw.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class SSOConfigJsonConverter : JsonConverterBase<Auth.SSO.SSOConfig>
	{
		protected override Auth.SSO.SSOConfig GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "AzureADConfig": return new Auth.SSO.AzureADConfig();
				default: throw new JsonSerializationException("Unknown SSOConfig type '" + type_name + "'");
			}
		}
	}
}
