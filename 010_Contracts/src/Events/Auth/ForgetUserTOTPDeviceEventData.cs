/*
 * Event data naming the user whose TOTP device is to be forgotten.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Auth
{
    [DataContract]
    public class ForgetUserTOTPDeviceEventData : EventData
    {
        [DataMember]
        public EntityID forget_user_id;
    }
}
