/*
 * Defines the TDProject notifications, each tagged EntityType.TDProject. Added and moved
 * notifications carry a TDProjectInfo. Check-out and delete notifications carry the ID, and
 * check-out also carries its state. All of these fields are public, and the caller sets them after
 * construction.
 */
namespace Contracts.Notifications.TDProjects
{
    using Contracts.Data;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class TDProjectAddedNotification : NotificationData
    {
        [DataMember]
        public TDProjectInfo project;

        public TDProjectAddedNotification(Guid event_guid) : base(EntityType.TDProject, event_guid)
        {
        }

        public TDProjectAddedNotification() : base()
        {
        }
    }

    [DataContract]
    public class TDProjectCheckoutChangedNotification : NotificationData
    {
        [DataMember]
        public EntityID td_project_id;

        [DataMember]
        public CheckOutInfo checkout_info;

        /// <summary>
        /// Tells a receiver how to read checkout_info. A false value combined with that info means
        /// the project is checked out, and true means it was checked back in.
        /// </summary>
        [DataMember]
        public bool was_checked_in;

        public TDProjectCheckoutChangedNotification(Guid event_guid) : base(EntityType.TDProject, event_guid)
        {
        }

        public TDProjectCheckoutChangedNotification() : base()
        {
        }
    }

    [DataContract]
    public class TDProjectDeletedNotification : NotificationData
    {
        /// <summary>
        /// Only the ID is sent because the TDProject itself no longer exists.
        /// </summary>
        [DataMember]
        public EntityID td_project_id;

        public TDProjectDeletedNotification(Guid event_guid) : base(EntityType.TDProject, event_guid)
        {
        }

        public TDProjectDeletedNotification() : base()
        {
        }
    }

    [DataContract]
    public class TDProjectMovedNotification : NotificationData
    {
        [DataMember]
        public TDProjectInfo proj_info;

        public TDProjectMovedNotification(Guid event_guid) : base(EntityType.TDProject, event_guid)
        {
        }

        /// <summary>
        /// Has no explicit base() call, but C# still runs the parameterless base constructor, so
        /// this behaves like the others.
        /// </summary>
        public TDProjectMovedNotification()
        {
        }
    }
}
