/*
 * Keeps the concrete type of WorkflowInstanceInfo.entity_info across a round trip. WriteJson
 * records its short runtime type name under "_entity_type". ReadJson populates a new instance and
 * then re-reads entity_info as FileInfo when that name is recorded.
 */
using System;
using System.Collections.Generic;
using Contracts.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Contracts.Data.Converters
{
	public class WorkflowInstanceInfoJsonConverter : JsonConverter<WorkflowInstanceInfo>
	{
		private const String ENTITY_TYPE_NAME = "_entity_type";

		#region JsonConverter
		public override WorkflowInstanceInfo ReadJson(JsonReader reader,
													Type object_type,
													WorkflowInstanceInfo existing_value,
													Boolean has_existing_value,
													JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			JObject obj = JObject.Load(reader);

			WorkflowInstanceInfo info = new WorkflowInstanceInfo();
			serializer.Populate(obj.CreateReader(), info);

			// Only FileInfo is restored this way; other recorded names keep what Populate
			// produced. ToObject here uses a default serializer rather than the one passed in.
			if (obj[ENTITY_TYPE_NAME]?.ToString() == nameof(FileInfo))
			{
				info.entity_info = obj[nameof(info.entity_info)].ToObject<FileInfo>();
			}

			return info;
		}

		public override void WriteJson(JsonWriter writer,
										WorkflowInstanceInfo value,
										JsonSerializer serializer)
		{
			Dictionary<String, Object> additional_properties = new Dictionary<String, Object>();

			// A null value or null entity_info writes no marker, so ReadJson leaves entity_info as
			// Populate set it.
			if (value?.entity_info != null)
			{
				additional_properties[ENTITY_TYPE_NAME] = value?.entity_info.GetType().Name;
			}

			JsonProjectionSerializer.WriteJsonProperties(writer,
															value,
															serializer,
															include_all_properties: true,
															additional_properties: additional_properties);
		}
		#endregion
	}
}
