/*
 * Event data pairing an existing auth client ID with the Client data to update it with.
 */
using System.Runtime.Serialization;
using Contracts.Data.Auth;

namespace Contracts.Events.Auth
{
    [DataContract]
    public class UpdateAuthClientEventData : EventData
    {
        [DataMember]
        public string existing_id;
        [DataMember]
        public Client auth_client;
    }
}
