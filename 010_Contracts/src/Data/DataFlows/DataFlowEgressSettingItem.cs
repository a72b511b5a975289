/*
 * Egress-specific options tied to a configuration id, including whether references are saved into
 * a subfolder.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowEgressSettingItem
    {
        [DataMember]
        public EntityID ConfigurationId { get; set; }

        [DataMember]
        public bool SaveReferencesToASubFolder { get; set; }
    }
}
