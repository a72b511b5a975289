/*
 * Event data naming by string ID the auth client to delete.
 */
using System.Runtime.Serialization;
using Contracts.Data.Auth;

namespace Contracts.Events.Auth
{
    [DataContract]
    public class DeleteAuthClientEventData : EventData
    {
        [DataMember]
        public string auth_client_id;
    }
}
