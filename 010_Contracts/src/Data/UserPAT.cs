/*
 * Data contract for one personal access token record: a numeric ID, the owning user, creation
 * time, name, expiry and expiry-reminder state. Only ID is a property; the rest are public fields,
 * and all are serialized.
 */
using System.Runtime.Serialization;
using System;

namespace Contracts.Data
{
    [DataContract]
    public class UserPAT
    {
        [DataMember]
        public long ID { get; set; }
        [DataMember]
        public EntityID UserID;
        [DataMember]
        public DateTime CreatedOn;
        [DataMember]
        public string Name;
        [DataMember]
        public DateTime Expiry;
        [DataMember]
        public UserPATExpiryReminderState ExpiryReminderState;
    }
}
