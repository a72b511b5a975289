/*
 * Requests a session on the file identified by FileID, with invitees, a message and an access
 * token.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Microsoft365Sessions
{
    [DataContract]
    public class StartMicrosoft365SessionEventData : EventData
    {
        [DataMember] public List<EntityID> Invitees;
        [DataMember] public string AccessToken { get; set; }
        [DataMember] public EntityID FileID { get; set; }
        [DataMember] public string Message { get; set; }

        /// <summary>
        /// Boolean flag that stays false unless it is set.
        /// </summary>
        [DataMember]
        public bool UseUploadedLocalFile { get; set; }
    }
}
