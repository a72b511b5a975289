/*
 * Maps the stored type name to a new CADLayoutFileInfo or CADLayoutSheetFileInfo for the shared
 * converter base, which then populates it; any other name throws JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	/// <summary>Custom JSON converter to handle the loading and saving of <see cref="CADLayoutFileInfo"/>.</summary>
	public class CADLayoutFileInfoJsonConverter : JsonConverterBase<CADLayoutFileInfo>
	{
		protected override CADLayoutFileInfo GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "CADLayoutSheetFileInfo":
					return new CADLayoutSheetFileInfo();
				case "CADLayoutFileInfo":
					return new CADLayoutFileInfo();
				default:
					throw new JsonSerializationException("Unknown CADLayoutFileInfo type '" + type_name + "'");
			}
		}
	}
}
