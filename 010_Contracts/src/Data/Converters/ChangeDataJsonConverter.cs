/*
 * Creates the ChangeData subclass named in the JSON for the shared converter base, which then
 * populates it. The base name ChangeData covers documents written without a type name, and any
 * other name throws JsonSerializationException.
 */
using System;
using Contracts.Events.Files;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ChangeDataJsonConverter : JsonConverterBase<ChangeData>
	{
		protected override ChangeData GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "ChangeFileData":
					return new ChangeFileData();

				case "ChangeFolderData":
					return new ChangeFolderData();

				case "DeleteFolderData":
					return new DeleteFolderData();

				case "EndChangeFolderData":
					return new EndChangeFolderData();

					case "ChangeData":
					return new ChangeData();

				default:
					throw new JsonSerializationException("Unknown ChangeData type '" + type_name + "'");
			}
		}
	}
}
