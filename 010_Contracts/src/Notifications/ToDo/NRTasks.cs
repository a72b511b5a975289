/*
 * Defines task notifications tagged EntityType.Task, together with the data they carry. A reorder
 * bundles one ReorderedTaskDetails holding the new parent, the moved task IDs, each task's former
 * parent, the full task items and any general updates. Every collection in it starts empty, so a
 * receiver can enumerate them without null checks.
 */
namespace Contracts.Notifications.ToDo
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Contracts.Data;
    using System.Runtime.Serialization;

    /// <summary>
    /// Per-task position record: the ID, the version, the order within the parent and the task's
    /// path.
    /// </summary>
    [DataContract]
    public class ReorderedTaskData
    {
        [DataMember]
        public EntityID id;

        [DataMember]
        public int version;

        [DataMember]
        public int order;

        [DataMember]
        public string task_path;
    }

    [DataContract]
    public class ReorderedTaskDetails
    {
        [DataMember]
        public EntityID new_parent_id;

        [DataMember]
        public EntityType new_parent_type;

        [DataMember]
        public List<EntityID> task_ids = new List<EntityID>();

        /// <summary>
        /// Maps each task ID to a parent ID paired with a parent type, the same shape as
        /// new_parent_id and new_parent_type.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, Tuple<EntityID, EntityType>> old_parents = new Dictionary<EntityID, Tuple<EntityID, EntityType>>();

        [DataMember]
        public List<TaskItem> task_data = new List<TaskItem>();

        /// <summary>
        /// Keyed by task ID, and separate from task_data, for tasks whose other data also changed.
        /// </summary>
        [DataMember]
        public Dictionary<EntityID, TaskItem> general_updates = new Dictionary<EntityID, TaskItem>();
    }

    [DataContract]
    public class ReorderTasksNotification : NotificationData
    {
        [DataMember]
        public ReorderedTaskDetails details;

        public ReorderTasksNotification(Guid event_guid) : base(EntityType.Task, event_guid)
        {
        }

        /// <summary>
        /// Calls no base constructor explicitly, which has the same effect as base(); entity_type
        /// stays at its default.
        /// </summary>
        public ReorderTasksNotification()
        {
        }
    }

    [DataContract]
    public class TaskItemNotification : NotificationData
    {
        /// <summary>
        /// Its own NotificationType field, separate from the base entity_type, which is always Task
        /// when the Guid constructor is used.
        /// </summary>
        [DataMember]
        public NotificationType type;

        [DataMember]
        public TaskItem to_do_item;

        public TaskItemNotification(Guid event_guid) : base(EntityType.Task, event_guid)
        {
        }

        public TaskItemNotification() : base()
        {
        }
    }
}
