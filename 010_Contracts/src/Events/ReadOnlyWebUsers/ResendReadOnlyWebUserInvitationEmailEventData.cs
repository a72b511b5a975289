/*
 * Names the read-only web user whose invitation email is resent.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.ReadOnlyWebUsers
{
    [DataContract]
    public class ResendReadOnlyWebUserInvitationEmailEventData : EventData
    {
        [DataMember]
        public EntityID user_id;
    }
}
