/*
 * Links an event source, given by its type and id, and an event type to a subscriber, given by its
 * type and id, and also records who created the link and a readable name for the subscriber.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class NotificationSubscription
    {
        [DataMember]
        public EntityID id;

        [DataMember]
        public EntityType event_source_type;

        [DataMember]
        public EntityID event_source_id;

        [DataMember]
        public UserNotificationEventType event_type;

        [DataMember]
        public EntityType subscriber_type;

        [DataMember]
        public EntityID subscriber_id;

        [DataMember]
        public EntityID created_by_id;

        [DataMember]
        public string friendly_subscriber_name;
    }
}
