/*
 * Event data naming a source entity by type and ID, together with the list of notification event
 * types to set for it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract]
    public class SetUserNotificationsEventData : Contracts.Events.EventData
    {
        [DataMember]
        public EntityType source_type { get; set; }
        [DataMember]
        public EntityID source_id { get; set; }
        [DataMember]
        public List<UserNotificationEventType> ev_types { get; set; }
    }
}
