/*
 * Carries one timezone string for the user.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Users
{
    [DataContract]
    public class SetUserTimezoneEventData : EventData
    {
        [DataMember]
        public string Timezone;
    }
}
