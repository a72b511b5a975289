/*
 * Notification tagged EntityType.PredefinedChangeDescription that records which
 * ChangeDescriptionType changed.
 */
namespace Contracts.Notifications.PredefinedChangeDescription
{
    using System;
    using Contracts.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class PredefinedChangeDescriptionUpdatedNotification : NotificationData
    {
        [DataMember]
        public ChangeDescriptionType change_type;

        /// <summary>
        /// The type argument goes into change_type, not into the base entity type, which is fixed.
        /// </summary>
        public PredefinedChangeDescriptionUpdatedNotification(Guid event_guid, ChangeDescriptionType type) : base(EntityType.PredefinedChangeDescription, event_guid)
        {
            change_type = type;
        }

        public PredefinedChangeDescriptionUpdatedNotification() : base()
        {
        }
    }
}
