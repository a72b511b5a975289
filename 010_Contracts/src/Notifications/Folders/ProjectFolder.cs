/*
 * Defines the folder notifications, each tagged EntityType.Folder through the base constructor.
 * Added, edited and moved notifications carry a whole ProjectFolder. Deleted and check-out
 * notifications carry only IDs and check-out data. Callers fill the public fields after
 * construction, and the parameterless constructors leave the base fields at their defaults.
 */
namespace Contracts.Notifications.Folders
{
    using Contracts.Notifications;
    using System;
    using Contracts.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class FolderMovedNotification : NotificationData
    {
        /// <summary>
        /// Sent alongside the folder object, which holds its own data, so a receiver can tell which
        /// project the folder came from.
        /// </summary>
        [DataMember]
        public EntityID old_project_id;

        [DataMember]
        public ProjectFolder folder;

        public FolderMovedNotification(Guid event_guid) : base(EntityType.Folder, event_guid)
        {
        }

        public FolderMovedNotification() : base()
        {
        }
    }

    [DataContract]
    public class FolderDeletedNotification : NotificationData
    {
        /// <summary>
        /// Only the ID travels, since the folder itself no longer exists to be sent whole.
        /// </summary>
        [DataMember]
        public EntityID del_folder_id;

        public FolderDeletedNotification(Guid event_guid) : base(EntityType.Folder, event_guid) { }

        public FolderDeletedNotification() : base() { }
    }

    [DataContract]
    public class FolderCheckOutNotification : NotificationData
    {
        [DataMember]
        public EntityID folder_id;

        /// <summary>
        /// Serialized under its field name, underscore included, because the DataMember attribute
        /// sets no Name.
        /// </summary>
        [DataMember]
        public CheckOutInfo _checkout_info;

        public FolderCheckOutNotification(Guid event_guid) : base(EntityType.Folder, event_guid)
        {
        }

        public FolderCheckOutNotification() : base()
        {
        }
    }

    [DataContract]
    public class FolderEditedNotification : NotificationData
    {
        [DataMember]
        public ProjectFolder folder;

        public FolderEditedNotification(Guid event_guid) : base(EntityType.Folder, event_guid) { }

        public FolderEditedNotification() : base() { }
    }

    [DataContract]
    public class FolderAddedNotification : NotificationData
    {
        [DataMember]
        public ProjectFolder folder;

        public FolderAddedNotification(Guid event_guid) : base(EntityType.Folder, event_guid)
        {
        }

        public FolderAddedNotification() : base()
        {
        }
    }
}
