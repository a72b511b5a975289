/*
 * Event data giving the name and expiry time for a new personal access token.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Auth.PAT
{
    [DataContract]
    public class AddPersonalAccessTokenEventData : EventData
    {
        [DataMember]
        public string Name;
        [DataMember]
        public DateTime Expiry;
    }
}
