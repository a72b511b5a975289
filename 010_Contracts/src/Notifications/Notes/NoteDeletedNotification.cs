/*
 * Defines note notifications tagged EntityType.Note. The creation notification also fills the base
 * project_id or folder_id from its target. That lets a note on a project or folder route like
 * other project or folder notifications.
 */
namespace Contracts.Notifications.Notes
{
    using Contracts.Notifications;
    using System;
    using Contracts.Data;
    using System.Runtime.Serialization;

    [DataContract]
    public class NoteDeletedNotification : NotificationData
    {
        [DataMember]
        public EntityID note_id;

        /// <summary>
        /// States what kind of entity the deleted note was attached to; the target's ID itself is
        /// not sent.
        /// </summary>
        [DataMember]
        public NoteTarget target_type;

        public NoteDeletedNotification(Guid guid) : base(EntityType.Note, guid) { }

        public NoteDeletedNotification() : base() { }
    }

    [DataContract]
    public class NoteCreatedNotification : NotificationData
    {
        [DataMember]
        public NoteHeader note_header;

        [DataMember]
        public EntityID target_id;

        /// <summary>
        /// The parameterless constructor leaves TDProject in place; the four-argument constructor
        /// overwrites it.
        /// </summary>
        [DataMember]
        public NoteTarget target = NoteTarget.TDProject;

        public NoteCreatedNotification(NoteHeader header, NoteTarget target, EntityID target_id, Guid event_guid) : base(EntityType.Note, event_guid)
        {
            note_header = header;
            this.target = target;
            this.target_id = target_id;

            // For target Project, project_id is set to target_id and folder_id to null. For target
            // Folder it is the reverse. For any other target, such as TDProject, both stay null.
            project_id = (target == NoteTarget.Project ? target_id : null);
            folder_id = (target == NoteTarget.Folder ? target_id : null);
        }

        public NoteCreatedNotification() : base() { }
    }
}
