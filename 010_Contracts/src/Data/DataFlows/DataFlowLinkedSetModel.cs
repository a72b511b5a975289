/*
 * Base model for a linked set, where Newtonsoft.Json maps InstanceID and ClassName to "instanceId"
 * and "className".
 */
using Newtonsoft.Json;

namespace Contracts.Data.DataFlows {
    public abstract class DataFlowLinkedSetModel {
        [JsonProperty(PropertyName = "instanceId")]
        public string InstanceID { get; set; }
        [JsonProperty(PropertyName = "className")]
        public string ClassName { get; set; }
        public DataFlowFileModel LinkedSetFileData { get; set; }
    }
}
