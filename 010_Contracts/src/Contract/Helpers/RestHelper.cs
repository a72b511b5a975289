/*
 * JSON and reflection helpers built on Newtonsoft.Json. Most Deserialize overloads turn any
 * exception into a default result instead of throwing. Workflow JSON goes through
 * WorkflowConverter, which chooses the concrete subclass from the workflow_type number. Other
 * members list enum members as value and id pairs, find enum or class types by full name among
 * loaded assemblies, and turn a dictionary into a list of KeyValue pairs.
 */
using Contracts.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contract.Helpers
{
    #region RestHelper
    public static class RestHelper
    {
        /// <summary>
        /// An EntityID with ID 5 and ServerID 2 becomes "5_2"; null gives null.
        /// </summary>
        public static string EntityIdToString(EntityID id)
        {
            if (id == null) return null;
            return id.ID + "_" + id.ServerID;
        }
        
        /// <summary>
        /// Any failure, including malformed JSON, returns default(T), which is null for reference
        /// types.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            try
            {
                var serializer = new JsonSerializer();
                return serializer.Deserialize<T>(new JsonTextReader(new System.IO.StringReader(json)));
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// DateParseHandling.None keeps date-looking strings as plain strings; a failure returns an
        /// empty AttributeValue rather than null.
        /// </summary>
        public static AttributeValue DeserializeAttributeStringValue(string json)
        {
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(json)))
                {
                    var serializer = new JsonSerializer();
                    reader.DateParseHandling = DateParseHandling.None;
                    return serializer.Deserialize<AttributeValue>(reader);
                }
            }
            catch
            {
                return new AttributeValue();
            }
        }

        /// <summary>
        /// The type name must be a full name defined in TParentType's own assembly; a result that
        /// is not a TParentType becomes null through the as cast.
        /// </summary>
        public static TParentType Deserialize<TParentType>(string json, string actual_type_name) where TParentType : class
        {
            try
            {
                var serializer = new JsonSerializer();
                var type = typeof(TParentType).Assembly.GetType(actual_type_name);
                return Deserialize(json, type) as TParentType;
            }
            catch
            {
                return default(TParentType);
            }
        }

        /// <summary>
        /// For a string target the input is returned unchanged. A non-string input is first
        /// serialized to JSON and then read back as the target type, so an object graph can be
        /// converted into another type.
        /// </summary>
        public static object Deserialize(object json, Type type)
        {
            if (json == null) return null;
            var serializer = new JsonSerializer();
            if (type == typeof(string))
                return json;

            var json_str = json is string ? json.ToString() : JsonConvert.SerializeObject(json);
            if (type == typeof(Workflow))
                return JsonConvert.DeserializeObject<Workflow>(json_str, new WorkflowConverter());

            return serializer.Deserialize(new JsonTextReader(new System.IO.StringReader(json_str)), type);
        }
        
        /// <summary>
        /// Returns an anonymous object holding the enum's full name and one value and id pair per
        /// member, with the id taken through Convert.ToInt32.
        /// </summary>
        public static object EnumToList<T>()
        {
            var l = Enum.GetValues(typeof(T)).Cast<T>().Select(t => new { value = t.ToString(), id = Convert.ToInt32(t) }).ToList();
            return new { type = typeof(T).FullName, data = l };
        }

        public static object EnumToList(string type_name)
        {
            var type = GetEnumType(type_name);
            var l = Enum.GetValues(type).Cast<Enum>().Select(t => new { value = t.ToString(), id = Convert.ToInt32(t) }).ToList();
            return new { type = type.FullName, data = l };
        }

        /// <summary>
        /// Returns the first loaded assembly's type with that full name that is an enum, or null
        /// when none matches.
        /// </summary>
        public static Type GetEnumType(string enum_name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => new { assembly, type = assembly.GetType(enum_name) })
                    .Where(a => a.type != null && a.type.IsEnum)
                    .Select(a => a.type)
                    .FirstOrDefault();
        }

        public static Type GetClassTypeFromName(string type_name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => new { assembly, type = assembly.GetType(type_name) })
                    .Where(a => a.type != null && a.type.IsClass)
                    .Select(a => a.type)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Gives null, not an empty list, for a null or empty dictionary.
        /// </summary>
        public static IList<KeyValue<TK, TV>> DictionaryToList<TK, TV>(Dictionary<TK, TV> dictionary)
        {
            if (dictionary == null || !dictionary.Any())
                return null;

            return dictionary.Select(item => new KeyValue<TK, TV>(item.Key, item.Value)).ToList();
        }

    }
    #endregion
    //--------------------------------------------------------------------------------------------------
    public class WorkflowConverter : JsonConverter
    {
        /// <summary>
        /// Accepts Workflow and every type derived from it.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(Workflow).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// ToObject here uses a serializer without this converter, so building the chosen subclass
        /// does not re-enter ReadJson. Values 0, 1 and 2 pick the three subclasses, and any other
        /// number gives a base Workflow.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            switch (jo["workflow_type"].Value<int>())
            {
                case 0:
                    return jo.ToObject<AttributeEnumWorkflow>();
                case 1:
                    return jo.ToObject<TaskTypeWorkflow>();
                case 2:
                    return jo.ToObject<TriggerWorkflow>();
                default:
                    return jo.ToObject<Workflow>();
            }
        }

        /// <summary>
        /// The converter is read-only; writing through it throws.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
    //--------------------------------------------------------------------------------------------------
    public class KeyValue<TK, TV>
    {
        /// <summary>
        /// Lets the JSON serializer create an empty pair before filling Key and Value.
        /// </summary>
        public KeyValue()
        {
        }

        /// <summary>
        /// Both properties use the lower-case JSON names key and value.
        /// </summary>
        [JsonProperty("key")]
        public TK Key { get; set; }

        [JsonProperty("value")]
        public TV Value { get; set; }

        public KeyValue(TK key, TV value)
        {
            Key = key;
            Value = value;
        }
    }
}
