/*
 * Ingress-specific options tied to a configuration id, including the action to take when a source
 * item is removed.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowIngressSettingItem
    {
        [DataMember]
        public EntityID ConfigurationId { get; set; }

        [DataMember]
        public DataFlowRemovedSourceAction RemovedSourceAction { get; set; }
    }
}
