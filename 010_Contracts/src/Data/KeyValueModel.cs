/*
 * Generic key/value pair serialized by Json.NET under lowercase "key" and "value"; the
 * parameterless constructor leaves both at their defaults.
 */
namespace Contracts.Data
{
    using Newtonsoft.Json;

    public class KeyValueModel<TK, TV>
    {
        public KeyValueModel() { }

        public KeyValueModel(TK key, TV value)
        {
            this.Key = key;
            this.Value = value;
        }

        [JsonProperty("key")]
        public TK Key { get; set; }

        [JsonProperty("value")]
        public TV Value { get; set; }
    }
}
