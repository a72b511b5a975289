/*
 * Event data identifying a token by its owning user and its numeric ID.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Auth.PAT
{
    [DataContract]
    public class DeletePersonalAccessTokenEventData : EventData
    {
        [DataMember]
        public EntityID UserID;
        [DataMember]
        public long ID;
    }
}
