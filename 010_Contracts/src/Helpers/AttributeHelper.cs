/*
 * Builds typed AttributeValue objects from raw attribute data, picking the subtype by
 * AttributeType. GetAttributeValue tries three routes in order: a typed JSON deserialize in
 * ConvertToAttributeValue, a deserialize into the base AttributeValue, and finally reading
 * type-specific fields from the parsed JSON object. Date results pass through GetDateValue, which
 * moves UTC times to local time unless they are already corrected. Null input gets a typed empty
 * value from GetNullAttributeValue.
 */
using System;

using Newtonsoft.Json.Linq;

using Contracts;
using Contracts.Data;
using Contract.Helpers;

namespace Contracts.Helpers
{
  public class AttributeHelper
  {
    /// <summary>
    /// The first two routes are accepted only when they yield a non-null Value; otherwise control
    /// falls through to the next route.
    /// </summary>
    public static AttributeValue GetAttributeValue(AttributeType type, object value)
    {
      if (value == null)
        return GetNullAttributeValue(type);

      // A contact object passed in directly is returned as it is, with no serialization round
      // trip.
      if (type == AttributeType.Contact)
      {
        AttributeContactValue contact_value = value as AttributeContactValue;
        if (contact_value != null)
          return contact_value;
      }

      AttributeValue converted_value = ConvertToAttributeValue(type, value);
      if (converted_value != null && converted_value.Value != null)
      {
        if (type == AttributeType.Date)
          return GetDateValue(converted_value);

        return converted_value;
      }

      converted_value = RestHelper.Deserialize<AttributeValue>(value.ToString());
      if (converted_value != null && converted_value.Value != null)
      {
        if (type == AttributeType.Date)
          return GetDateValue(converted_value);

        return converted_value;
      }

      // The last route needs the value's text to be a JSON object, since JObject.Parse throws on
      // anything else. value_id is read once here and attached to several of the typed results
      // below.
      JObject obj = JObject.Parse(value.ToString());
      EntityID value_id = null;
      if (obj.SelectToken("value_id") != null)
        value_id = RestHelper.Deserialize<EntityID>(obj.SelectToken("value_id").ToString());

      switch (type)
      {
        case AttributeType.String:
          if (converted_value.Value == null)
            return null;

          return new AttributeValue() { Value = converted_value.Value.ToString() };
        case AttributeType.Integer:
          // An is_auto_increment field marks integer data, which is then deserialized as
          // AttributeAutoIncValue.
          if (obj.SelectToken("is_auto_increment") != null)
            return RestHelper.Deserialize<AttributeAutoIncValue>(value.ToString());

          if (converted_value.Value == null)
            return null;

          // Integer keeps the raw input object as its Value, while Real keeps the deserialized
          // value.
          return new AttributeValue() { Value = value };
        case AttributeType.Real:
          if (converted_value.Value == null)
            return null;

          return new AttributeValue() { Value = converted_value.Value };
        case AttributeType.Date:
          if (converted_value.Value == null)
            return null;

          return GetDateValue(converted_value);
        case AttributeType.Enum:
          // Enum data is read as an AttributeEnumItem; the item itself becomes the Value and its
          // enum_id is copied across.
          AttributeEnumItem enum_item = RestHelper.Deserialize<AttributeEnumItem>(value.ToString());
          if (enum_item.value == null)
            return null;

          return new AttributeValue() { enum_id = enum_item.enum_id, value_id = value_id, Value = enum_item };
        // User and Contact both read the _contact_data object into an AttributeContactValue.
        case AttributeType.User:
          if (obj.SelectToken("_contact_data") == null)
            return null;

          ContactInfo contact = RestHelper.Deserialize<ContactInfo>(obj.SelectToken("_contact_data").ToString());

          return new AttributeContactValue() { Contact = contact, Value = contact, value_id = value_id };
        case AttributeType.Coordinate:
          if (obj.SelectToken("_coordinate") == null)
            return null;

          Coordinate coord = RestHelper.Deserialize<Coordinate>(obj.SelectToken("_coordinate").ToString());

          return new AttributeCoordinateValue() { Coordinate = coord, Value = coord, value_id = value_id };
        case AttributeType.Contact:
          if (obj.SelectToken("_contact_data") == null)
            return null;

          ContactInfo contact2 = RestHelper.Deserialize<ContactInfo>(obj.SelectToken("_contact_data").ToString());
          return new AttributeContactValue() { Contact = contact2, Value = contact2, value_id = value_id };
        case AttributeType.YesNo:
          string yes_no_string = obj.SelectToken("_yes_no")?.ToString();
          if (string.IsNullOrWhiteSpace(yes_no_string))
            return null;
          
          // The _yes_no text is parsed as an integer and cast to AttributeYesNo; text that is not
          // an integer makes int.Parse throw.
          AttributeYesNo yesNo = (AttributeYesNo)int.Parse(yes_no_string);
          return new AttributeYesNoValue() { Value = yesNo, YesNo = yesNo, value_id = value_id };
        case AttributeType.Address:
          if (obj.SelectToken("_address") == null)
            return null;

          Address addr = RestHelper.Deserialize<Address>(obj.SelectToken("_address").ToString());
          // If _address is present but deserializes to null, an empty Address is returned instead
          // of null, and no value_id is set.
          if (addr == null)
            return new AttributeAddressValue { Address = new Address(), Value = new Address() };

          return new AttributeAddressValue() { Address = addr, Value = addr, value_id = value_id };
        case AttributeType.Company:
          if (obj.SelectToken("_company_data") == null)
            return null;

          CompanyInfo company = RestHelper.Deserialize<CompanyInfo>(obj.SelectToken("_company_data").ToString());
          return new AttributeCompanyValue() { Company = company, Value = company, value_id = value_id };
        default:
          // Any other type falls back to the input's string form.
          return new AttributeValue() { Value = value.ToString() };
      }
    }

    /// <summary>
    /// Values that are not DateTime are returned unchanged. A UTC time is converted to local time,
    /// e.g. 12:00 UTC becomes 14:00 where the local offset is +2. Two cases skip that conversion:
    /// the value is already an AttributeDateValue marked _is_utc_corrected, or keep_utc keeps it in
    /// UTC and marks it corrected. Local or unspecified times are wrapped as they are, and a null
    /// Value gives an AttributeDateValue built from null.
    /// </summary>
    internal static AttributeValue GetDateValue(AttributeValue attr_val, bool keep_utc = false)
    {
      if (attr_val == null)
        return attr_val;

      if (attr_val.Value != null)
      {
        DateTime dt;

        object val = attr_val.Value;
        if (val is DateTime dt_val)
          dt = dt_val;
        else
          return attr_val;

        if (dt.Kind == DateTimeKind.Utc)
        {
          AttributeDateValue date_val = attr_val as AttributeDateValue;
          if (date_val != null && date_val._is_utc_corrected)
            return attr_val;

          if (keep_utc)
            return new AttributeDateValue() { DateTime = dt, IsUTCCorrected = true };

          DateTime dt_local = dt.ToLocalTime();
          return new AttributeDateValue() { DateTime = dt_local };
        }

        return new AttributeDateValue(dt);
      }

      return new AttributeDateValue(null);
    }

    /// <summary>
    /// Returns an empty value whose subtype matches the type. User and Contact get
    /// AttributeContactValue, and Coordinate, YesNo, Address and Company get their own subtypes.
    /// String, Integer, Real, Date, Enum and unknown types get the base AttributeValue with a null
    /// Value.
    /// </summary>
    public static AttributeValue GetNullAttributeValue(AttributeType type)
    {
      switch(type)
      {
        case AttributeType.String:
        case AttributeType.Integer:
        case AttributeType.Real:
        case AttributeType.Date:
        case AttributeType.Enum:
          return new AttributeValue() { Value = null };
        case AttributeType.Coordinate:
          return new AttributeCoordinateValue() { Value = null, Coordinate = null };
        case AttributeType.User:
        case AttributeType.Contact:
          return new AttributeContactValue() { Contact = null, Value = null, value_id = null };
        case AttributeType.YesNo:
          return new AttributeYesNoValue() { Value = null, value_id = null };
        case AttributeType.Address:
          return new AttributeAddressValue() { Address = null, Value = null, value_id = null };
        case AttributeType.Company:
          return new AttributeCompanyValue() { Company = null, Value = null, value_id = null };
        default:
          return new AttributeValue() { Value = null };
      }
    }

    /// <summary>
    /// Deserializes the value's JSON text directly into the subtype for the type. JObject.Parse up
    /// front makes non-JSON text fail early. Any exception, from parsing or deserializing, is
    /// swallowed into a null result, so GetAttributeValue moves on to its next route. YesNo also
    /// returns null when _yes_no is missing or blank.
    /// </summary>
    private static AttributeValue ConvertToAttributeValue(AttributeType type, object value)
    {
      try
      {
        JObject obj = JObject.Parse(value.ToString());
        switch (type)
        {
          case AttributeType.String:
            return RestHelper.DeserializeAttributeStringValue(value.ToString());
          case AttributeType.Integer:
            if (obj.SelectToken("is_auto_increment") != null)
              return RestHelper.Deserialize<AttributeAutoIncValue>(value.ToString());

            return RestHelper.Deserialize<AttributeValue>(value.ToString());
          case AttributeType.Real:
            return RestHelper.Deserialize<AttributeValue>(value.ToString());
          case AttributeType.Date:
            return RestHelper.Deserialize<AttributeDateValue>(value.ToString());
          case AttributeType.Enum:
            return RestHelper.Deserialize<AttributeValue>(value.ToString());
          case AttributeType.User:
          case AttributeType.Contact:
            return RestHelper.Deserialize<AttributeContactValue>(value.ToString());
          case AttributeType.Coordinate:
            return RestHelper.Deserialize<AttributeCoordinateValue>(value.ToString());
          case AttributeType.YesNo:
            string yes_no_string = obj.SelectToken("_yes_no")?.ToString();
            if (string.IsNullOrWhiteSpace(yes_no_string))
              return null;

            return RestHelper.Deserialize<AttributeYesNoValue>(value.ToString());
          case AttributeType.Address:
            return RestHelper.Deserialize<AttributeAddressValue>(value.ToString());
          case AttributeType.Company:
            return RestHelper.Deserialize<AttributeCompanyValue>(value.ToString());
            
          default:
            return RestHelper.Deserialize<AttributeValue>(value.ToString());
        }
      }
      catch
      { }

      return null;
    }
  }
}
