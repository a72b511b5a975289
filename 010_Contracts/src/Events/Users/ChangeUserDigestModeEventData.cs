/*
 * Switches a user's digest mode on or off through one boolean.
 */
using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Users
{
    [DataContract]
    public class ChangeUserDigestModeEventData : EventData
    {
        [DataMember]
        public Boolean IsDigest;

        [DataMember]
        public EntityID UserId;
    }
}
