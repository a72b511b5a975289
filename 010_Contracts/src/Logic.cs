// Classes with logic that this part uses and did not have: the clause base, report XML helper, CSV/enum helpers,
// sorting, hashing, the event type registry, the JSON projection writer and converters, and the encrypting stream.
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using Contracts.Data;
using Contracts.Data.Converters;
using Contracts.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Contracts.Expressions.Clauses
{
    /// <summary>One parsed piece of an expression. parameters holds the settings and hooks of the parse run it came from.</summary>
    public abstract class Clause
    {
        protected ParserParameters parameters;

        protected Clause(ParserParameters parameters)
        {
            this.parameters = parameters;
        }

        public abstract string Print(Dictionary<string, object> variable_map, bool require_terminators = false);
    }
}

namespace Contracts.Data
{
    /// <summary>Helpers for the XML report documents written by Contracts.Reports.</summary>
    public static class Report
    {
        /// <summary>Appends &lt;name&gt;value&lt;/name&gt; to parent; a null value gives an empty element.</summary>
        public static XmlElement AppendValueNode(XmlDocument doc, XmlNode parent, string name, string value)
        {
            XmlElement elem = doc.CreateElement(name);
            elem.InnerText = value ?? "";
            parent.AppendChild(elem);
            return elem;
        }

        /// <summary>
        /// Starts a report document: &lt;report&gt; with &lt;meta_data&gt; (the application that made it, the server
        /// address and the time) and an empty &lt;data&gt; element, which is returned for the report to fill.
        /// </summary>
        public static XmlElement BeginReportDocument(XmlDocument doc, ReportParameters parameters, string host_address)
        {
            XmlElement root = doc.CreateElement("report");
            doc.AppendChild(root);
            XmlElement meta = doc.CreateElement("meta_data");
            root.AppendChild(meta);
            var app = parameters?.MetaData?.Application;
            if (app != null)
            {
                XmlElement app_node = doc.CreateElement("application");
                meta.AppendChild(app_node);
                AppendValueNode(doc, app_node, "name", app.Name);
                AppendValueNode(doc, app_node, "application", app.Application);
                AppendValueNode(doc, app_node, "build", app.ApplicationBuild);
                AppendValueNode(doc, app_node, "date_utc", app.ApplicationDateUTC.ToString("o"));
                AppendValueNode(doc, app_node, "path", app.ApplicationPath);
                AppendValueNode(doc, app_node, "manufacturer", app.Manufacturer);
                AppendValueNode(doc, app_node, "manufacturer_url", app.ManufacturerURL?.ToString());
            }
            AppendValueNode(doc, meta, "host_address", host_address);
            AppendValueNode(doc, meta, "generated_utc", DateTime.UtcNow.ToString("o"));
            XmlElement data = doc.CreateElement("data");
            root.AppendChild(data);
            return data;
        }

        /// <summary>The name the reports give an entity type: its enum name in lower case.</summary>
        public static string GetEntityTypeString(EntityType type)
        {
            return type.ToString().ToLowerInvariant();
        }
    }

    /// <summary>Sorts the folder and project lists shown in the client by name, natural order, ignoring case.</summary>
    public static class Sorters
    {
        public static void Sort(List<ProjectFolder> folders)
        {
            folders?.Sort((a, b) => NameCompare(a?.folder_name, b?.folder_name));
        }

        public static void Sort(List<TDProjectInfo> projects)
        {
            projects?.Sort((a, b) => NameCompare(a?.name, b?.name));
        }

        private static int NameCompare(string a, string b)
        {
            return new AlphanumComparatorFast().Compare((a ?? "").ToLowerInvariant(), (b ?? "").ToLowerInvariant());
        }
    }

    /// <summary>Every EventData type of this assembly by class name, so JSON can name an event by its class.</summary>
    public static class EventTypeRegistry
    {
        private static readonly Lazy<Dictionary<string, Type>> _known = new Lazy<Dictionary<string, Type>>(() =>
        {
            var map = new Dictionary<string, Type>();
            foreach (var t in typeof(EventData).Assembly.GetTypes())
            {
                if (!t.IsAbstract && typeof(EventData).IsAssignableFrom(t) && t != typeof(EventData) && !t.ContainsGenericParameters
                    && t.GetConstructor(Type.EmptyTypes) != null && !map.ContainsKey(t.Name))
                    map.Add(t.Name, t);
            }
            return map;
        });

        public static Dictionary<string, Type> KnownTypes => _known.Value;
    }
}

namespace Contracts
{
    /// <summary>Small shared helpers.</summary>
    public static class General
    {
        /// <summary>Quotes a CSV field when it holds a comma, quote or line break, doubling its quotes.</summary>
        public static string CSVEscapeSpecialChar(string value)
        {
            if (value == null) return "";
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The names of an enum's values, each taken from its [Description] when it has one.</summary>
        public static string[] GetEnumDescriptiveNames(Type enum_type)
        {
            return enum_type.GetFields(BindingFlags.Public | BindingFlags.Static).Select(f =>
                f.GetCustomAttribute<DescriptionAttribute>()?.Description ?? f.Name).ToArray();
        }
    }

    /// <summary>Combines the hash codes of several values (nulls count as 0).</summary>
    public static class HashHelper
    {
        public static int CombineHashes(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                foreach (var v in values)
                    hash = hash * 31 + (v?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }

    /// <summary>
    /// A stream that AES-encrypts what is written to it and decrypts what is read from it, one frame per Write
    /// (frame length as Int32, then the cipher text), with the key and IV that EncryptionHelper agreed.
    /// </summary>
    public class EncryptingStream : Stream
    {
        private readonly Stream _inner;
        private readonly RijndaelParameters _rp;
        private byte[] _read_buffer = new byte[0];
        private int _read_pos;

        /// <summary>When false, a frame that cannot be read or decrypted ends the stream instead of throwing.</summary>
        public bool ShouldThrow { get; set; }

        public EncryptingStream(Stream inner, RijndaelParameters rp)
        {
            _inner = inner;
            _rp = rp;
        }

        private Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.KeySize = _rp.key_length;
            aes.BlockSize = _rp.block_size;
            aes.Key = _rp.key;
            aes.IV = _rp.iv;
            aes.Padding = EncryptionHelper.AesPadding;
            return aes;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (count == 0) return;
            byte[] cipher;
            using (var aes = CreateAes())
            using (var enc = aes.CreateEncryptor())
                cipher = enc.TransformFinalBlock(buffer, offset, count);
            _inner.Write(BitConverter.GetBytes(cipher.Length), 0, 4);
            _inner.Write(cipher, 0, cipher.Length);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_read_pos >= _read_buffer.Length && !ReadFrame())
                return 0;
            int n = Math.Min(count, _read_buffer.Length - _read_pos);
            Array.Copy(_read_buffer, _read_pos, buffer, offset, n);
            _read_pos += n;
            return n;
        }

        private bool ReadFrame()
        {
            try
            {
                byte[] len_bytes = ReadExactly(4);
                if (len_bytes == null) return false;
                int len = BitConverter.ToInt32(len_bytes, 0);
                if (len <= 0) throw new InvalidDataException("Bad encrypted frame length " + len);
                byte[] cipher = ReadExactly(len);
                if (cipher == null) throw new EndOfStreamException("Encrypted frame cut short");
                using (var aes = CreateAes())
                using (var dec = aes.CreateDecryptor())
                    _read_buffer = dec.TransformFinalBlock(cipher, 0, cipher.Length);
                _read_pos = 0;
                return true;
            }
            catch (Exception) when (!ShouldThrow)
            {
                return false;
            }
        }

        private byte[] ReadExactly(int count)
        {
            var data = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = _inner.Read(data, got, count - got);
                if (n == 0) return got == 0 ? null : throw new EndOfStreamException("Encrypted frame cut short");
                got += n;
            }
            return data;
        }

        public override void Flush() => _inner.Flush();
        public override bool CanRead => _inner.CanRead;
        public override bool CanWrite => _inner.CanWrite;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace Contracts.Serialization
{
    /// <summary>
    /// Writes an object as a JSON object with a "_type_name" property (the class name unless the caller gives one),
    /// then either all the members Json.NET would write for it or only those marked [DataMember]/[JsonProperty].
    /// The converters read the type name back to create the right class.
    /// </summary>
    public static class JsonProjectionSerializer
    {
        public const string TYPE_NAME_PROPERTY = "_type_name";

        public static string GetTypeNameProperty(JObject obj)
        {
            return obj.TryGetValue(TYPE_NAME_PROPERTY, out JToken token) && token.Type == JTokenType.String ? (string)token : null;
        }

        public static void WriteJsonProperties(JsonWriter writer, object value, JsonSerializer serializer,
            bool include_all_properties, Dictionary<string, object> additional_properties = null, HashSet<string> exclude_properties = null)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (additional_properties == null || !additional_properties.ContainsKey(TYPE_NAME_PROPERTY))
            {
                writer.WritePropertyName(TYPE_NAME_PROPERTY);
                writer.WriteValue(value.GetType().Name);
            }
            if (additional_properties != null)
                foreach (var kv in additional_properties)
                {
                    writer.WritePropertyName(kv.Key);
                    serializer.Serialize(writer, kv.Value);
                }
            // The members are the ones Json.NET itself would write for the type (so a [DataContract] class gives its
            // [DataMember]s and [JsonIgnore] is honoured); without include_all_properties only those marked
            // [JsonProperty] or [DataMember] are written.
            var contract = serializer.ContractResolver.ResolveContract(value.GetType()) as Newtonsoft.Json.Serialization.JsonObjectContract;
            if (contract != null)
                foreach (var prop in contract.Properties)
                {
                    if (prop.Ignored || !prop.Readable || (prop.ShouldSerialize != null && !prop.ShouldSerialize(value)))
                        continue;
                    if (exclude_properties != null && exclude_properties.Contains(prop.PropertyName))
                        continue;
                    if (additional_properties != null && additional_properties.ContainsKey(prop.PropertyName))
                        continue;
                    if (!include_all_properties && prop.AttributeProvider.GetAttributes(typeof(JsonPropertyAttribute), true).Count == 0
                        && prop.AttributeProvider.GetAttributes(typeof(DataMemberAttribute), true).Count == 0)
                        continue;
                    writer.WritePropertyName(prop.PropertyName);
                    serializer.Serialize(writer, prop.ValueProvider.GetValue(value));
                }
            writer.WriteEndObject();
        }
    }

    /// <summary>Reads JSON objects and arrays into Dictionary&lt;string, object&gt; and List&lt;object&gt; all the way down, instead of JObject/JArray.</summary>
    public class DictionaryJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type object_type)
        {
            return object_type == typeof(Dictionary<string, object>) || object_type == typeof(IDictionary<string, object>);
        }

        public override object ReadJson(JsonReader reader, Type object_type, object existing_value, JsonSerializer serializer)
        {
            return ToPlain(JToken.Load(reader));
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}

namespace Contracts.Data.Converters
{
    public class TaskCCJsonConverter : JsonConverterBase<TaskCC>
    {
        protected override TaskCC GetInstance(String type_name)
        {
            switch (type_name)
            {
                case "TaskContactCC": return new TaskContactCC();
                case "TaskGroupCC": return new TaskGroupCC();
                case "TaskRoleCC": return new TaskRoleCC();
                default: throw new JsonSerializationException("Unknown TaskCC type '" + type_name + "'");
            }
        }
    }

    public class NamingRuleComponentJsonConverter : JsonConverterBase<NamingRuleComponent>
    {
        protected override NamingRuleComponent GetInstance(String type_name)
        {
            switch (type_name)
            {
                case "NamingRuleComponent": return new NamingRuleComponent();
                case "ContextFreeAttributeCounterComponent": return new ContextFreeAttributeCounterComponent();
                case "ContextFreeAttributeWithLengthComponent": return new ContextFreeAttributeWithLengthComponent();
                case "NamingRuleMaskComponent": return new NamingRuleMaskComponent();
                default: throw new JsonSerializationException("Unknown NamingRuleComponent type '" + type_name + "'");
            }
        }
    }
}
