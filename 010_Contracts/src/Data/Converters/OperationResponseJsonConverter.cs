/*
 * Serializes OperationResponse objects together with their assembly-qualified type name, and
 * rebuilds them by resolving that name back to a Type. Only types assignable to OperationResponse
 * are accepted. If none is found, the requested type is created instead, and Populate then fills
 * the instance.
 */
using System;
using System.Collections.Generic;
using Contracts.Responses;
using Contracts.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Contracts.Data.Converters
{
	public class OperationResponseJsonConverter
		: JsonConverter
	{
		#region JsonConverter
		public override Boolean CanConvert(Type object_type)
		{
			return typeof(OperationResponse).IsAssignableFrom(object_type);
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

			// Activator.CreateInstance needs a public parameterless constructor on the resolved or
			// requested type.
			Object value = Activator.CreateInstance(ResolveType(type_name, typeof(OperationResponse)) ?? object_type);
			using (JsonReader value_reader = obj.CreateReader())
				serializer.Populate(value_reader, value);

			return value;
		}


		public override void WriteJson(JsonWriter writer,
										Object value,
										JsonSerializer serializer)
		{
			Dictionary<String, Object> additional_properties = new Dictionary<String, Object>
			{
				{ "_type_name", value.GetType().AssemblyQualifiedName }
			};

			JsonProjectionSerializer.WriteJsonProperties(writer,
															value,
															serializer,
															include_all_properties: false,
															additional_properties: additional_properties);
		}
		#endregion

		/// <summary>
		/// Tries Type.GetType first, which handles assembly-qualified names, then searches every
		/// loaded assembly for a full type name. A match outside base_type's hierarchy is skipped,
		/// and null or whitespace input returns null.
		/// </summary>
		private static Type ResolveType(String type_name, Type base_type)
		{
			if (String.IsNullOrWhiteSpace(type_name))
				return null;

			Type type = Type.GetType(type_name, throwOnError: false);
			if (type != null
				&& base_type.IsAssignableFrom(type))
				return type;

			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(type_name, throwOnError: false);
				if (type != null
					&& base_type.IsAssignableFrom(type))
					return type;
			}

			return null;
		}
	}
}
