/*
 * Serializable event payload asking to clear the data-flow log of one instance, given by name and
 * ID, in a chosen mode.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
    [DataContract]
    public class ClearDataFlowLogEventData : EventData
    {
        [DataMember]
        public string instance_name;

        [DataMember]
        public EntityID instance_id;

        [DataMember]
        public ClearDataFlowLogMode mode;
    }

    /// <summary>
    /// The enum values are marked so that they serialize by name.
    /// </summary>
    [DataContract]
    public enum ClearDataFlowLogMode
    {
        [EnumMember]
        Delete,

        [EnumMember]
        Truncate
    }
}
