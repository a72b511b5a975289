/*
 * Reads and writes AttributeValue objects as JSON, restoring both the concrete AttributeValue
 * subclass and the runtime type of its Value. WriteJson adds the Value's short type name under a
 * marker property. ReadJson picks the subclass from the stored type name and fills it with
 * Populate, then uses the marker to re-read Value as the recorded type from a property chosen by
 * subclass. Date values stored without a type name are recognised by an "_is_utc_corrected"
 * property and routed to AttributeDateValue.
 */
using System;
using System.Collections.Generic;
using Contracts.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Contracts.Data.Converters
{
	public class AttributeValueJsonConverter : JsonConverterBase<AttributeValue>
	{
		/// <summary>
		/// Property name shared by WriteJson and ReadJson; it carries the short runtime type name
		/// of Value so the value can be rebuilt with that type.
		/// </summary>
		private const String ATTRIBUTE_VALUE_TYPE = "_attribute_value_entity_type_name";
		/// <summary>
		/// Maps the recorded short type name to the Type passed to ToObject; a name not listed
		/// here, or a missing marker, leaves Value as Populate set it.
		/// </summary>
		private Dictionary<String, Type> name_types = new Dictionary<String, Type>
			{
				{ "ContactInfo", typeof(ContactInfo) },
				{ "CompanyInfo", typeof(CompanyInfo) },
				{ "Coordinate", typeof(Coordinate) },
				{ "AttributeYesNo", typeof(AttributeYesNo) },
				{ "Address", typeof(Address) },
				{ "DateTime", typeof(DateTime) },
				{ "UserInfo", typeof(UserInfo) },
				{ "AttributeEnumItem", typeof(AttributeEnumItem) }
			};

		#region JsonConverter
		public override Object ReadJson(JsonReader reader,
										Type object_type,
										Object existing_value,
										JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			JObject obj = JObject.Load(reader);

			String type_name = JsonProjectionSerializer.GetTypeNameProperty(obj);
			// With no stored type name the requested type's name is used, unless the
			// "_is_utc_corrected" marker is present. In that case "_value" is copied to
			// "_date_time" before Populate runs, so GetAttributeValueValue finds it later.
			if (String.IsNullOrWhiteSpace(type_name))
			{
				String new_name = object_type.Name;

				if (obj["_is_utc_corrected"] != null)
				{
					obj["_date_time"] = obj["_value"];
					new_name = "AttributeDateValue";
				}
				type_name = new_name;
			}

			AttributeValue av = GetInstance(type_name);
			serializer.Populate(obj.CreateReader(), av);
			
			Type t;
			// Example: a value written with a DateTime Value carries the marker "DateTime"; for
			// AttributeDateValue the "_date_time" token is converted with
			// ToObject(typeof(DateTime)), which uses a default serializer rather than the one
			// passed in.
			if (name_types.TryGetValue(obj[ATTRIBUTE_VALUE_TYPE]?.ToString() ?? "", out t))
			{
				av.Value = GetAttributeValueValue(obj, type_name).ToObject(t);
			}

			return av;
		}

		protected override AttributeValue GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "AttributeContactValue":
					return new AttributeContactValue();
				case "AttributeCompanyValue":
					return new AttributeCompanyValue();
				case "AttributeCoordinateValue":
					return new AttributeCoordinateValue();
				case "AttributeYesNoValue":
					return new AttributeYesNoValue();
				case "AttributeAddressValue":
					return new AttributeAddressValue();
				case "AttributeAutoIncValue":
					return new AttributeAutoIncValue();
				case "AttributeDateValue":
					return new AttributeDateValue();
				case "AttributeValue":
					return new AttributeValue();
				default:
					throw new JsonSerializationException("Unknown workflow type '" + type_name + "'");
			}
		}

		/// <summary>
		/// Returns the subclass-specific property when the type name matches and that property
		/// exists, otherwise the "Value" property.
		/// </summary>
		private JToken GetAttributeValueValue(JObject j_obj,
											String type_name)
		{
			if (type_name.Equals("AttributeDateValue")
				&& j_obj.TryGetValue("_date_time", out var d_obj))
				return d_obj;

			if (type_name.Equals("AttributeContactValue")
				&& j_obj.TryGetValue("_contact_data", out var c_obj))
				return c_obj;

			if (type_name.Equals("AttributeCoordinateValue")
				&& j_obj.TryGetValue("_coordinate", out var co_obj))
				return co_obj;

			if (type_name.Equals("AttributeYesNoValue")
				&& j_obj.TryGetValue("_yes_no", out var yn_obj))
				return yn_obj;

			if (type_name.Equals("AttributeAddressValue")
				&& j_obj.TryGetValue("_address", out var a_obj))
				return a_obj;

			if (type_name.Equals("AttributeCompanyValue")
				&& j_obj.TryGetValue("_company_data", out var cm_obj))
				return cm_obj;

			return j_obj["Value"];
		}

		public override void WriteJson(JsonWriter writer,
										Object value,
										JsonSerializer serializer)
		{
			// Stays empty when Value is null, so no marker is written and ReadJson keeps whatever
			// Populate produced.
			Dictionary<String, Object> additional_properties = new Dictionary<String, Object>();

			AttributeValue av = value as AttributeValue;
			if (av != null && av.Value != null)
			{
				String value_type_name = av.Value.GetType().Name;
				additional_properties = new Dictionary<string, object>
				{
					{ ATTRIBUTE_VALUE_TYPE, value_type_name }
				};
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
