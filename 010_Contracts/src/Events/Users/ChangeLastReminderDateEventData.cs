/*
 * Sets a user's last reminder date, with a flag that marks the change as the initial one.
 */
using Contracts.Data;
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Users
{
    [DataContract]
    public class ChangeLastReminderDateEventData : EventData
    {
        [DataMember]
        public DateTime date;
        
        [DataMember]
        public EntityID UserId;

        [DataMember]
        public bool is_initial;
    }
}
