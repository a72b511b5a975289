/*
 * Base class for every notification. It holds the routing fields shared by all of them: project
 * and folder IDs, the entity type, and the server event GUID. Subclasses call the two-argument
 * constructor with their own EntityType. The KnownType attributes let DataContractSerializer read
 * a subclass where NotificationData is declared. JSON goes through NotificationDataJsonConverter
 * instead of default handling.
 */
namespace Contracts.Notifications
{
    using System;
    using System.Runtime.Serialization;
    using Contracts.Data;
    using Contracts.Data.Converters;
    using Newtonsoft.Json;
    using Contracts.Notifications.Folders;
    using Contracts.Notifications.Files;
    using Contracts.Notifications.Projects;
    using Contracts.Notifications.TDProjects;
    using Contracts.Notifications.Notes;
    using Contracts.Notifications.Forums;
    using Contracts.Notifications.PredefinedChangeDescription;
    using Contracts.Notifications.ToDo;
    using Contracts.Notifications.IssueTracking;
    using Contracts.Notifications.Workflows;

    // A subclass missing from this list cannot be read by DataContractSerializer through a
    // NotificationData-typed member. So a new notification type needs an attribute added here.
    [DataContract]
    [KnownType(typeof(TaskItemNotification))]
    [KnownType(typeof(IssueTicketChangedNotification))]
    [KnownType(typeof(FileCheckOutChangedNotification))]
    [KnownType(typeof(FileAddedNotification))]
    [KnownType(typeof(FileUpdatedNotification))]
    [KnownType(typeof(FolderAddedNotification))]
    [KnownType(typeof(FolderEditedNotification))]
    [KnownType(typeof(FolderCheckOutNotification))]
    [KnownType(typeof(FolderMovedNotification))]
    [KnownType(typeof(FolderDeletedNotification))]
    [KnownType(typeof(TDProjectCheckoutChangedNotification))]
    [KnownType(typeof(TDProjectAddedNotification))]
    [KnownType(typeof(ProjectDeletedNotification))]
    [KnownType(typeof(ProjectCreatedNotification))]
    [KnownType(typeof(NoteCreatedNotification))]
    [KnownType(typeof(NoteDeletedNotification))]
    [KnownType(typeof(TDProjectDeletedNotification))]
    [KnownType(typeof(ForumCreatedNotification))]
    [KnownType(typeof(ForumDeletedNotification))]
    [KnownType(typeof(PredefinedChangeDescriptionUpdatedNotification))]
    [KnownType(typeof(ReorderTasksNotification))]
    [KnownType(typeof(FilesMovedNotification))]
    [KnownType(typeof(TDProjectMovedNotification))]
    [KnownType(typeof(WorkflowAssignmentChangedNotification))]
    [KnownType(typeof(ForumTopicAddedNotification))]
    [KnownType(typeof(ForumTopicPostNotification))]
    [KnownType(typeof(NotificationList))]
    [JsonConverter(typeof(NotificationDataJsonConverter))]
    public class NotificationData
    {
        // Stays null unless a subclass or caller sets it; NoteCreatedNotification sets it from its
        // target.
        [DataMember]
        public EntityID project_id = null;

        [DataMember]
        public EntityID folder_id = null;

        [DataMember]
        public EntityType entity_type;

        [DataMember]
        public Guid server_event_guid;

        // Has no DataMember attribute, so it is not part of the data contract that
        // DataContractSerializer writes.
        public bool notify_executor = false;

        public NotificationData(EntityType type, Guid server_event_guid)
        {
            this.entity_type = type; 
            this.server_event_guid = server_event_guid;
        }

        public NotificationData() {}

        /// <summary>
        /// If the object should be batched up to be sent a group of notifications back to the client
        /// </summary>
        [DataMember]
        public bool Groupable { get; protected set; } = false;
    }
}
