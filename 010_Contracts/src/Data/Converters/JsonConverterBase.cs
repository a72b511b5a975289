/*
 * Shared base for the polymorphic converters. ReadJson chooses a type name, asks the subclass's
 * GetInstance for an empty object and fills it with Populate. WriteJson hands the object to
 * JsonProjectionSerializer with all properties.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Contracts.Data.Converters
{

	public abstract class JsonConverterBase<T>
		: JsonConverter
	{
		#region JsonConverter
		public override Boolean CanConvert(Type object_type)
		{
			return typeof(T).IsAssignableFrom(object_type);
		}

		public override Object ReadJson(JsonReader reader,
										Type object_type,
										Object existing_value,
										JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			JObject obj = JObject.Load(reader);

			String type_name = JsonProjectionSerializer.GetTypeNameProperty(obj);
			// When the serializer asks for a derived type rather than T, that type's own name wins
			// over the stored one; for example, a target of FileServerTimeSyncRule yields
			// "FileServerTimeSyncRule" whatever the JSON says.
			if (String.IsNullOrEmpty(type_name) || object_type != typeof(T))
				type_name = object_type.Name;

			T item = GetInstance(type_name);
			serializer.Populate(obj.CreateReader(), item);
			return item;
		}

		public override void WriteJson(JsonWriter writer,
										Object value,
										JsonSerializer serializer)
		{
			JsonProjectionSerializer.WriteJsonProperties(writer,
															value,
															serializer,
															include_all_properties: true);
		}
		#endregion

		protected abstract T GetInstance(String type_name);
	}
}
