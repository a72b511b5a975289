/*
 * Carries the old and new password strings for a user's password change.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Users
{
    [DataContract]
    public class ChangeUserPasswordEventData : EventData
    {
        [DataMember]
        public string old_password;

        [DataMember]
        public string new_password;
    }
}
