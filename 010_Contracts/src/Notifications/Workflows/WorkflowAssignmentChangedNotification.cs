/*
 * Notification tagged EntityType.Workflow that sends a workflow instance's info and its new
 * assignees. The caller sets both fields after construction, and the parameterless constructor
 * leaves them null.
 */
namespace Contracts.Notifications.Workflows
{
    using Contracts.Data;
    using System;
    using System.Runtime.Serialization;
    using System.Collections.Generic;

    [DataContract]
    public class WorkflowAssignmentChangedNotification : NotificationData
    {
        [DataMember]
        public WorkflowInstanceInfo workflow_instance_info;

        [DataMember]
        public List<EntityID> new_assignees;

        public WorkflowAssignmentChangedNotification(Guid server_event_guid) : base(EntityType.Workflow, server_event_guid)
        {
        }

        public WorkflowAssignmentChangedNotification() : base()
        {
        }
    }
}
