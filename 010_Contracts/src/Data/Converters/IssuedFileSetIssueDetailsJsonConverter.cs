/*
 * Round-trips IssuedFileSetIssueDetails including its transmittal stream. The stream is not
 * written as a normal property but as a base64 string under "transmittal_data". ReadJson populates
 * a new instance from the rest of the object and then rebuilds the stream from that string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Contracts.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Contracts.Data.Converters
{
	public class IssuedFileSetIssueDetailsJsonConverter : JsonConverter<IssuedFileSetIssueDetails>
	{
		#region JsonConverter
		public override IssuedFileSetIssueDetails ReadJson(JsonReader reader,
			Type object_type,
			IssuedFileSetIssueDetails existing_value,
			Boolean has_existing_value,
			JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			JObject obj = JObject.Load(reader);

			IssuedFileSetIssueDetails issue_details = new IssuedFileSetIssueDetails();
			serializer.Populate(obj.CreateReader(), issue_details);

			// Invalid base64 makes Convert.FromBase64String throw FormatException. A missing
			// property leaves transmittal_stream as Populate set it.
			if (obj[TRANSMITTAL_DATA_NAME] != null)
			{
				issue_details.transmittal_stream = new MemoryStream(Convert.FromBase64String(obj[TRANSMITTAL_DATA_NAME].ToString()));
			}
			return issue_details;
		}

		public override void WriteJson(JsonWriter writer,
										IssuedFileSetIssueDetails value,
										JsonSerializer serializer)
		{
			Dictionary<String, Object> additional_properties = new Dictionary<String, Object>();

			// Writing consumes the stream: once its bytes are captured it is disposed and cleared,
			// so the same object serialized again carries no transmittal data.
			if (value?.transmittal_stream != null)
			{
				additional_properties[TRANSMITTAL_DATA_NAME] = Convert.ToBase64String(value.transmittal_stream.ToArray());
				value.transmittal_stream?.Dispose();
				value.transmittal_stream = null;
			}

			JsonProjectionSerializer.WriteJsonProperties(writer,
															value,
															serializer,
															include_all_properties: true,
															additional_properties: additional_properties,
															exclude_properties: new HashSet<String> { "transmittal_stream" });
		}
		#endregion

		private const String TRANSMITTAL_DATA_NAME = "transmittal_data";
	}
}
