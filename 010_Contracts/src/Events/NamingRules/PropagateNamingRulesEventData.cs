/*
 * Names a naming-rule source by id and EntityType, with flags that extend propagation to
 * sub-folders and sub-jobs.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.NamingRules
{
    [DataContract]
    public class PropagateNamingRulesEventData : EventData
    {
        [DataMember]
        public EntityID source_id;

        [DataMember]
        public EntityType source_type;

        [DataMember]
        public bool include_sub_folders;

        [DataMember]
        public bool include_sub_jobs;

    }
}
