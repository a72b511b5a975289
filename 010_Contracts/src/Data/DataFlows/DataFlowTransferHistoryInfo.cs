/*
 * Serializable record of a transfer by a data flow instance: the file and its version, an Outbound
 * flag and a timestamp.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowTransferHistoryInfo {
        [DataMember]
        public EntityID ID { get; set; }
        [DataMember]
        public EntityID DataFlowInstanceID { get; set; }
        [DataMember]
        public EntityID FileID { get; set; }
        [DataMember]
        public int FileVersion { get; set; }
        [DataMember]
        public bool Outbound { get; set; }
        [DataMember]
        public DateTime Timestamp { get; set; }
    }
}
