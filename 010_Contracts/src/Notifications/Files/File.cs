namespace Contracts.Notifications.Files
{
    using System;
    using System.Collections.Generic;
    using Contracts.Data;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the file notifications. Each passes EntityType.File to the base constructor and
    /// exposes public data-member fields that the caller fills in after construction. The
    /// parameterless constructors leave entity_type and server_event_guid at their defaults.
    /// </summary>
    [DataContract]
    public class FileUpdatedNotification : NotificationData
    {
        [DataMember]
        public Contracts.Data.FileInfo info;

        public FileUpdatedNotification(Guid event_guid) : base(EntityType.File, event_guid)
        { }

        public FileUpdatedNotification() : base() { }
    }

    [DataContract]
    public class FilesMovedNotification : NotificationData
    {
        [DataMember]
        public List<Contracts.Data.FileInfo> file_info;

        /// <summary>
        /// Keyed and valued by EntityID; the code that builds the notification decides what each
        /// pair means.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, EntityID> old_folder_ids;

        public FilesMovedNotification(Guid event_guid) : base(EntityType.File, event_guid)
        { }

        public FilesMovedNotification() : base() { }
    }

    [DataContract]
    public class FileAddedNotification : NotificationData
    {
        [DataMember]
        public Contracts.Data.FileInfo info;

        /// <summary>
        /// Among these file notifications, only this one sets Groupable, marking it as eligible to
        /// be batched with others.
        /// </summary>
        public FileAddedNotification(Guid event_guid) : base(EntityType.File, event_guid) {
            Groupable = true;
        }

        public FileAddedNotification() : base() { }
    }

    [DataContract]
    public class FileCheckOutChangedNotification : NotificationData
    {
        [DataMember]
        public EntityID file_id;

        [DataMember]
        public CheckOutInfo check_out_info;

        /// <summary>
        /// The parameter is stored as the base server_event_guid even though it is named
        /// server_guid here.
        /// </summary>
        public FileCheckOutChangedNotification(Guid server_guid) : base(EntityType.File, server_guid)
        {
        }

        public FileCheckOutChangedNotification() : base()
        {
        }
    }
}
