/*
 * Wraps several notifications in one NotificationData tagged EntityType.Unknown, so they can be
 * sent as a single item numbered by batch_number.
 */
namespace Contracts.Notifications
{
    using System.Linq;
    using System.Collections.Generic;
    using System;
    using Contracts.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class NotificationList : NotificationData
    {
        /// <summary>
        /// Starts as an empty list when built by either constructor.
        /// </summary>
        [DataMember]
        public List<NotificationData> notifications = new List<NotificationData>();

        [DataMember]
        public int batch_number = 0;

        /// <summary>
        /// Qualified in full because the class's own EntityType property shares the enum's name.
        /// </summary>
        public NotificationList(Guid server_event_guid) : base(Contracts.Data.EntityType.Unknown, server_event_guid)
        {   }

        public NotificationList() : base() { }

        public void Add(NotificationData notification)
        {
            notifications.Add(notification);
        }

        public List<NotificationData> Get()
        {
            // Returns the live list, not a copy, so edits made through it change this object.
            return notifications;
        }
        /// <summary>
        /// Describes only the first entry, so a mixed list reports the first item's type, and an
        /// empty list gives null for both this and Type.
        /// </summary>
        public EntityType? EntityType => notifications.FirstOrDefault()?.entity_type;

        public Type Type => notifications.FirstOrDefault()?.GetType();
    }
}
