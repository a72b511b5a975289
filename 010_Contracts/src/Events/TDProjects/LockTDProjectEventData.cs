/*
 * Locks a TD project, naming the entity the lock is for, its nullable type and a free-text reason.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class LockTDProjectEventData : EventData
    {
        [DataMember]
        public EntityID td_project_id { get; set; }

        [DataMember]
        public EntityID lock_for_id { get; set; }

        [DataMember]
        public EntityType? lock_for_type { get; set; }

        [DataMember]
        public string reason;
    }

}
