/*
 * Creates CADLayoutInfoExtensionData, the only IExtensionData type handled here, for the shared
 * converter base; any other name, including the interface's own, throws.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ExtensionDataJsonConverter : JsonConverterBase<IExtensionData>
	{
		protected override IExtensionData GetInstance(String type_name)
		{
			if (type_name == "CADLayoutInfoExtensionData")
				return new CADLayoutInfoExtensionData();

			throw new JsonSerializationException("Unknown ExtensionData type '" + type_name + "'");
		}
	}
}
