/*
 * Creates the FileServerSyncRule subclass matching the stored type name, or the base class for
 * documents written without one, before the shared converter base populates it; unknown names
 * throw JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	/// <summary>
	/// Converter to deserialize the derived type of <seealso cref="FileServerSyncRule"/>
	/// </summary>
	public class FileServerSyncRuleJsonConverter : JsonConverterBase<FileServerSyncRule>
	{
		protected override FileServerSyncRule GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "FileServerTimeSyncRule":
					return new FileServerTimeSyncRule();

				case "FileServerIntervalSyncRule":
					return new FileServerIntervalSyncRule();

				case "FileServerSyncRule":
					return new FileServerSyncRule();

				default:
					throw new JsonSerializationException("Unknown FileServerSyncRule type '" + type_name + "'");
			}
		}
	}
}
