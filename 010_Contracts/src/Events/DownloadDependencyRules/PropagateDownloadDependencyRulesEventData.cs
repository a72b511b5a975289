/*
 * Identifies the source entity, by id and DownloadDependencyRuleOwnerType, for propagating
 * download dependency rules.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.DownloadDependencyRules
{
    [DataContract]
    public class PropagateDownloadDependencyRulesEventData : EventData
    {
        [DataMember]
        public EntityID source_id;

        [DataMember]
        public DownloadDependencyRuleOwnerType source_type;
    }
}
