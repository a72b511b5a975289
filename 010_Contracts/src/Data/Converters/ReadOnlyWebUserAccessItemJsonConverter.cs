/*
 * Maps stored type names to new ReadOnlyWebUserAccessItem subclasses, or to the base class for
 * documents without a type name, for the shared converter base to populate.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ReadOnlyWebUserAccessItemJsonConverter : JsonConverterBase<ReadOnlyWebUserAccessItem>
	{
		protected override ReadOnlyWebUserAccessItem GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "ReadOnlyWebUserAccessEntityInfo":
					return new ReadOnlyWebUserAccessEntityInfo();
				case "ReadOnlyWebUserAccessInfo":
					return new ReadOnlyWebUserAccessInfo();
				case "ReadOnlyWebUserJobAccessItem":
					return new ReadOnlyWebUserJobAccessItem();
				case "ReadOnlyWebUserFolderAccessItem":
					return new ReadOnlyWebUserFolderAccessItem();
				case "ReadOnlyWebUserAccessItem":
					return new ReadOnlyWebUserAccessItem();

				// A subclass missing from this switch cannot be read back, because its name falls
				// through to this exception.
				default:
					throw new JsonSerializationException("Unknown ReadOnlyWebUserAccessItem type '" + type_name + "'");
			}
		}
	}
}
