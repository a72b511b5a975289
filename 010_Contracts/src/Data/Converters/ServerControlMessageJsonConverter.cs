/*
 * Creates ServerControlAutoTuneMessage or the base ServerControlMessage by stored type name for
 * the shared converter base, which then populates it; any other name throws
 * JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ServerControlMessageJsonConverter : JsonConverterBase<ServerControlMessage>
	{
		protected override ServerControlMessage GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "ServerControlAutoTuneMessage":
					return new ServerControlAutoTuneMessage();
				case "ServerControlMessage":
					return new ServerControlMessage();
				default:
					throw new JsonSerializationException("Unknown ServerControlMessage type '" + type_name + "'");
			}
		}
	}
}
