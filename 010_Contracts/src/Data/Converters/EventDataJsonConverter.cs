/*
 * Reading creates the EventData instance by name, either directly for the base name or through the
 * EventTypeRegistry lookup. Writing first swaps two older propagate-attributes event types for
 * their replacements.
 */
using System;
using Contracts.Events;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class EventDataJsonConverter : JsonConverterBase<EventData>
	{
		public override void WriteJson(JsonWriter writer,
										Object value,
										JsonSerializer serializer)
		{
			Object converted_value = ConvertLegacyTypes(value);

			JsonProjectionSerializer.WriteJsonProperties(writer,
				converted_value,
				serializer,
				include_all_properties: true);
		}

		/// <summary>
		/// The projects and folders variants are each rebuilt through the replacement's constructor
		/// that takes the older object; anything else is written as is.
		/// </summary>
		private Object ConvertLegacyTypes(Object value)
		{
			if (value is Contracts.Events.Projects.PropagateAttributesEventData project_data)
				return new Contracts.Events.Projects.PropagateProjectAttributesEventData(project_data);

			if (value is Contracts.Events.Folders.PropagateAttributesEventData folder_data)
				return new Contracts.Events.Folders.PropagateFolderAttributesEventData(folder_data);

			return value;
		}
		protected override EventData GetInstance(String type_name)
		{
			// The base name is handled before the registry lookup. Every other name must be a key
			// in KnownTypes, and that type needs a public parameterless constructor for
			// Activator.CreateInstance.
			if (type_name == "EventData")
				return new EventData();

			if (! EventTypeRegistry.KnownTypes.TryGetValue(type_name, out var derived_type))
			{
				throw new JsonSerializationException("EventData type '" + type_name + "' is not a KnownType!");
			}

			return (EventData)Activator.CreateInstance(derived_type);
		}
	}
}
