/*
 * Defines payloads for saving an issue ticket and a ticket comment. The ticket payload carries a
 * create-or-update flag, associated entities and workflow capture data, while the comment payload
 * pairs a comment with an EventAction.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.IssueTracking;

namespace Contracts.Events.IssueTracking
{
    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class CreateOrUpdateIssueTicketEventData : EventData
    {
        [DataMember] public IssueTicket IssueTicket { get; set; }
        [DataMember] public bool IsCreate { get; set; }
        [DataMember] public List<AssociatedEntity> Associations { get; set; }
        [DataMember] public WorkflowNonAttributeCaptureData WorkflowDataCapture { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class CreateOrUpdateIssueTicketCommentEventData : EventData
    {
        [DataMember] public IssueTicketComment Comment;
        [DataMember] public EventAction Action;
    }
}
