/*
 * Requests a copy of an existing group, identified by id, under a new name.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Groups
{
    [DataContract]
    public class CloneGroupEventData : EventData
    {
        [DataMember] public EntityID SourceGroupId;
        [DataMember] public string NewGroupName;
    }
}
