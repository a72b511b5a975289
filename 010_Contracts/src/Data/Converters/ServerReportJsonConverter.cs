/*
 * Creates EntityTypeServerReport or the base ServerReport by stored type name for the shared
 * converter base; other names throw JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ServerReportJsonConverter : JsonConverterBase<ServerReport>
	{
		protected override ServerReport GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "EntityTypeServerReport":
					return new EntityTypeServerReport();
				case "ServerReport":
					return new ServerReport();

				default:
					throw new JsonSerializationException("Unknown ServerReport type '" + type_name + "'");
			}
		}
	}
}
