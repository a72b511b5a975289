/*
 * Asks to add invitees, given as entity ids, to an existing collaboration session, together with
 * an access token and a message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Microsoft365Sessions
{
    [DataContract]
    public class AddContactsToCollaborationSessionEventData :EventData
    {
        [DataMember] public string AccessToken { get; set; }
        [DataMember] public EntityID SessionID { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public List<EntityID> Invitees { get; set; }
    }
}
