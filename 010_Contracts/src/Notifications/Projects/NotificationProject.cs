/*
 * Defines project notifications, each tagged EntityType.Project. The update and create
 * notifications take their ProjectInfo in the constructor. The delete notification has no fields
 * of its own, so the only thing that can identify the deleted project is the base project_id,
 * which the caller must set.
 */
namespace Contracts.Notifications.Projects
{
    using System;
    using Contracts.Data;
    using Contracts.Notifications;
    using System.Runtime.Serialization;
    using System.Linq.Expressions;

    [DataContract]
    public class ProjectUpdatedNotification : NotificationData
    {
        [DataMember]
        public ProjectInfo project_info;

        public ProjectUpdatedNotification(ProjectInfo proj_info, Guid event_guid) : base(EntityType.Project, event_guid)
        {
            project_info = proj_info;
        }

        public ProjectUpdatedNotification() : base()
        {
        }
    }

    [DataContract]
    public class ProjectCreatedNotification : NotificationData
    {
        [DataMember]
        public ProjectInfo project_info;

        public ProjectCreatedNotification(ProjectInfo proj_info, Guid event_guid) : base(EntityType.Project, event_guid)
        {
            project_info = proj_info;
        }

        public ProjectCreatedNotification() : base() { }
    }

    [DataContract]
    public class ProjectDeletedNotification : NotificationData
    {
        /// <summary>
        /// No payload; a receiver depends on the base fields, chiefly project_id, to know which
        /// project is gone.
        /// </summary>
        public ProjectDeletedNotification(Guid event_guid) : base(EntityType.Project, event_guid) { }

        public ProjectDeletedNotification() : base() { }
    }
}
