/*
 * Maps stored type names to new ClientBatchRequest subclasses for the shared converter base, which
 * reads the name, calls GetInstance and then populates the result.
 */
using System;
using Contracts.Events.Bulk;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ClientBatchRequestJsonConverter : JsonConverterBase<ClientBatchRequest>
	{
		/// <summary>
		/// Each case matches a class's short name exactly and is case-sensitive, so a new subclass
		/// must be added here or reading it throws. "ClientBatchRequest" serves objects that have
		/// no stored type name and are requested as the base type.
		/// </summary>
		protected override ClientBatchRequest GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "FinishClientBatchRequest":
					return new FinishClientBatchRequest();

				case "FolderClientBatchRequest":
					return new FolderClientBatchRequest();

				case "ProjectClientBatchRequest":
					return new ProjectClientBatchRequest();

				case "EndProjectBatchRequest":
					return new EndProjectBatchRequest();

				case "EndFolderBatchRequest":
					return new EndFolderBatchRequest();

				case "FileClientBatchRequest":
					return new FileClientBatchRequest();

				case "TDProjectBatchRequest":
					return new TDProjectBatchRequest();

				case "EndTDProjectBatchRequest":
					return new EndTDProjectBatchRequest();

				case "ClientBatchRequest":
					return new ClientBatchRequest();
				default:
					throw new JsonSerializationException("Unknown ClientBatchRequest type '" + type_name + "'");
			}
		}
	}
}
