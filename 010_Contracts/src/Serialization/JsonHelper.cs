/*
 * Turns JSON text or already-parsed objects into typed values with Newtonsoft.Json, and builds
 * serializers that ignore reference loops and register DictionaryJsonConverter. The generic string
 * overload catches any exception and returns default(T). The overload that takes a type name looks
 * the type up and hands off to the object overload. The object overload turns non-string input
 * back into JSON text before reading it as the requested type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Contracts.Data.Converters;
using System.Dynamic;
using Newtonsoft.Json.Linq;

namespace Contracts.Serialization
{
    public static class JsonHelper
    {
        public static T Deserialize<T>(string json)
        {
            try
            {
                var serialiser = new JsonSerializer();
                return serialiser.Deserialize<T>(new JsonTextReader(new StringReader(json)));
            }
            catch
            {
                return default(T);
            }
        }

        public static TParentType Deserialize<TParentType>(string json, string actual_type_name) where TParentType : class
        {
            try
            {
                // The name is looked up only in the assembly that declares TParentType, and
                // Assembly.GetType returns null when no such type exists there.
                var actual_type = typeof(TParentType).Assembly.GetType(actual_type_name);

                // The "as" cast gives null when the result is not a TParentType.
                return Deserialize(json, actual_type) as TParentType;
            }
            catch
            {
                return default(TParentType);
            }
        }

        public static object Deserialize(object json, Type type)
        {
            if (json == null)
                return null;

            var serialiser = new JsonSerializer();

            // A string target returns the input unparsed, so JSON text asked for as string comes
            // back unchanged.
            if (type == typeof(string))
            {
                return json;
            }

            // Non-string input, such as a JObject or dictionary, is serialized to text so the
            // reader can rebuild it as the target type.
            var serialised_json = json is string ? json.ToString() : JsonConvert.SerializeObject(json);
       
            return serialiser.Deserialize(new JsonTextReader(new StringReader(serialised_json)), type);
        }

        /// <summary>
        /// The Deserialize methods above use a plain JsonSerializer, not these settings.
        /// </summary>
        public static JsonSerializerSettings GetSerializerSettings()
        {
            var settings = new JsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            settings.Converters = new List<JsonConverter> { new DictionaryJsonConverter() };
            return settings;
        }

        public static JsonSerializer GetCustomSerializer()
        {
            var serialiser = new JsonSerializer();
            serialiser.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

            serialiser.Converters.Add(new DictionaryJsonConverter());

            return serialiser;
        }
    }
}
