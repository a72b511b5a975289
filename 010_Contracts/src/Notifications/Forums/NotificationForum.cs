/*
 * Defines the forum notifications, each tagged EntityType.Forum through the base constructor.
 * Depending on the type, the payload is a post ID, a topic, forum info or a category. The caller
 * sets the field after construction, and the parameterless constructors leave entity_type and
 * server_event_guid at their defaults.
 */
namespace Contracts.Notifications.Forums
{
    using Contracts.Data;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class ForumTopicPostNotification : NotificationData
    {
        /// <summary>
        /// Only the post's ID is sent, so a receiver has to fetch the post itself if it needs the
        /// content.
        /// </summary>
        [DataMember]
        public EntityID post_id;

        public ForumTopicPostNotification(Guid server_event_guid) : base(EntityType.Forum, server_event_guid)
        {
        }

        public ForumTopicPostNotification() : base()
        {
        }
    }

    [DataContract]
    public class ForumTopicAddedNotification : NotificationData
    {
        [DataMember]
        public ForumTopic topic;

        public ForumTopicAddedNotification(Guid server_event_guid) : base(EntityType.Forum, server_event_guid)
        {
        }

        public ForumTopicAddedNotification() : base()
        {
        }
    }

    [DataContract]
    public class ForumUpdatedNotification : NotificationData
    {
        [DataMember]
        public ForumInfo forum;

        /// <summary>
        /// Unlike its neighbours, this one names its parameter event_guid, but it is stored the
        /// same way as server_event_guid.
        /// </summary>
        public ForumUpdatedNotification(Guid event_guid) : base(EntityType.Forum, event_guid) { }

        public ForumUpdatedNotification() : base() { }
    }

    [DataContract]
    public class ForumCategoryNotification : NotificationData
    {
        [DataMember]
        public ForumCategory category;

        public ForumCategoryNotification(Guid server_event_guid) : base(EntityType.Forum, server_event_guid)
        {
        }

        public ForumCategoryNotification() : base()
        {

        }
    }
}
