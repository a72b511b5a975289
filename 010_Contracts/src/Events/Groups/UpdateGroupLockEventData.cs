/*
 * Sets or clears a group's lock: is_lock chooses which, and group_id names the group.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Groups
{
    [DataContract]
    public class UpdateGroupLockEventData : EventData
    {
        [DataMember] public EntityID group_id;
        [DataMember] public bool is_lock;
    }
}
