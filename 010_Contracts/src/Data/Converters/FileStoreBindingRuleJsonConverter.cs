/*
 * Maps the three binding-rule type names to new instances for the shared converter base to
 * populate. There is no FileStoreBindingRule case, so an object without a stored type name read as
 * the base type throws.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class FileStoreBindingRuleJsonConverter : JsonConverterBase<FileStoreBindingRule>
	{
		protected override FileStoreBindingRule GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "FileStoreBindingCatchAllRule":
					return new FileStoreBindingCatchAllRule();
				case "FileStoreBindingFileNameRule":
					return new FileStoreBindingFileNameRule();
				case "FileStoreBindingFolderNameRule":
					return new FileStoreBindingFolderNameRule();
				default:
					throw new JsonSerializationException("Unknown FileStoreBindingRule type '" + type_name + "'");
			}
		}
	}
}
