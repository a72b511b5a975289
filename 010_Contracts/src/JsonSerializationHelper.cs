using System;
using System.Collections.Generic;
using System.Linq;
using Contracts.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Contracts
{
  public static class JsonSerializationHelper
  {
    #region Public functions
    /// <summary>
    /// Determine the object as a json formatted string.
    /// </summary>
    /// <param name="to_serialize">Object being serialized.</param>
    /// <param name="indenting">Whether or not to indent the serialization result.</param>
    /// <returns>The object as a json string.</returns>
    public static string GetAsJson(object to_serialize, bool indenting = false)
    {
      // Serialization uses the shared settings, so reference loops are skipped.
      return JsonConvert.SerializeObject(to_serialize, indenting ? Formatting.Indented : Formatting.None, _settings);
    }

    /// <summary>
    /// Deserialize the passed string to the requested type (T).
    /// </summary>
    /// <typeparam name="T">Type to deserialize into.</typeparam>
    /// <param name="to_deserialize">String to deserialize. Should be a valid character representation of type T.</param>
    /// <returns>An instance of type T from the input string, or if not possible, the default for type T.</returns>
    public static T Deserialize<T>(string to_deserialize)
    {
      // Parse errors are thrown to the caller here, unlike the dictionary overload.
      return JsonConvert.DeserializeObject<T>(to_deserialize, _settings);
    }

    /// <summary>
    /// Deserializes the specified json.
    /// </summary>
    /// <param name="json">The json.</param>
    /// <param name="case_sensitive">If true deserialize json to a case sensitive dictionary.</param>
    /// <returns>A dictionary representation of the json.</returns>
    public static DataOperationResponse<Dictionary<string, object>> Deserialize(string json, bool case_sensitive = true)
    {
      try
      {
        // A top-level array or primitive is not a dictionary, so "as" gives null and that null
        // goes out as the data. JSON "null" reaches the default case and becomes an error
        // response.
        return new DataOperationResponse<Dictionary<string, object>>(DeserializeJObject(JsonConvert.DeserializeObject(json), case_sensitive) as Dictionary<string, object>);
      }
      catch (Exception e)
      {
        // Every failure, duplicate keys included, comes back as an error response and is never
        // thrown.
        return new DataOperationResponse<Dictionary<string, object>>(OperationResponseLevel.Error, $"Json result deserialization failed with error: {e.Message}",
                                                                      "E04A2A32");
      }
    }
    #endregion Public functions

    #region Private functions
    /// <summary>
    /// Deserializes the j object.
    /// </summary>
    /// <param name="request_object">The request object.</param>
    /// <param name="case_sensitive">If true use case sensitive comparisons.</param>
    /// <returns>A generic object containing the json representation of the data.</returns>
    /// <exception cref="System.Exception">Unsupported type: {request_object.GetType()}</exception>
    private static object DeserializeJObject(object request_object, bool case_sensitive)
    {
      switch (request_object)
      {
        // Is this of type JObject?
        case JObject jobject:
          // With the case-insensitive comparer, keys "Id" and "id" in one object collide and
          // ToDictionary throws.
          return jobject.ToDictionary<KeyValuePair<string, JToken>, string, object>(property => property.Key, property => DeserializeJObject(property.Value, case_sensitive), 
                                      case_sensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
        // Is this of type JArray?
        case JArray jarray:
          // Arrays become List<object>, and their nested objects and arrays are converted the same
          // way.
          return jarray.Select(x => DeserializeJObject(x, case_sensitive)).ToList();
        // Is this of type JValue?
        case JValue jvalue:
          // JSON null becomes a null entry; other values are the primitive Newtonsoft parsed, such
          // as long, double, string or bool.
          return jvalue.Value;
        default:
          // A null token lands here as well, and GetType then throws NullReferenceException.
          throw new Exception($"Unsupported type: {request_object.GetType()}");
      }
    }
    #endregion Private functions

    #region Private members
    /// <summary>
    /// Members that point back at an object already being serialized are skipped and do not throw.
    /// </summary>
    private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
    #endregion Private members
  }
}
