/*
 * Pairs a user id with a project id, plus a clear flag for the personal project allocation.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Users
{
    [DataContract]
    public class AllocatePersonalProjectEventData : EventData
    {
        [DataMember]
        public EntityID user_id;

        [DataMember]
        public EntityID project_id;

        [DataMember]
        public bool clear;

    }
}
