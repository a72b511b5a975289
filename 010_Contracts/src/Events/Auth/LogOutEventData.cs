/*
 * Event data listing the user IDs to log out, along with an MFA mode whose users are excluded.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.Auth;

namespace Contracts.Events.Auth
{
    [DataContract]
    public class LogOutEventData : EventData
    {
        [DataMember]
        public List<EntityID> logout_user_ids;

        [DataMember]
        public MFAMode exclude_users_on_mfa_mode;
    }
}
