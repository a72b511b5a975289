/*
 * Creates either retention-policy subclass by its stored type name for the shared converter base.
 * There is no case for DataRetentionPolicy itself, so a document with no type name read as the
 * base type throws.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class DataRetentionPolicyJsonConverter : JsonConverterBase<DataRetentionPolicy>
	{
		protected override DataRetentionPolicy GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "LastUsedDataRetentionPolicy":
					return new LastUsedDataRetentionPolicy();

				case "MinimumSizeDataRetentionPolicy":
					return new MinimumSizeDataRetentionPolicy();

				default:
					throw new JsonSerializationException("Unknown DataRetentionPolicy type '" + type_name + "'");
			}
		}
	}
}
