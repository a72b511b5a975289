/*
 * Requests the end of the session identified by SessionID with a chosen
 * EndMicrosoft365SessionAction, and carries an access token.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Microsoft365Sessions
{
    [DataContract]
    public class EndMicrosoft365SessionEventData : EventData
    {
        [DataMember] public EntityID SessionID;
        [DataMember] public EndMicrosoft365SessionAction Action;
        [DataMember] public string AccessToken { get; set; }

        /// <summary>
        /// Defaults to true for instances built in code.
        /// </summary>
        [DataMember]
        public bool CheckForFileLock = true;
    }
}
