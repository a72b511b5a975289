/*
 * Defines payloads for issue ticket types and tickets: copying a type under a new name, deleting a
 * type, editing watchers, setting or fetching a preview image, deleting a ticket, and a type
 * payload with its status list and an action.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.IssueTracking;

namespace Contracts.Events.IssueTracking
{
    [DataContract]
    public class CreateCopyIssueTicketTypeEventData : EventData
    {
        [DataMember] public EntityID OriginalIssueTypeId;
        [DataMember] public string NewName;
    }

    [DataContract]
    public class DeleteIssueTicketTypeEventData : EventData
    {
        [DataMember] public IssueTicketType IssueTicketType;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class EditIssueTicketWatchersEventData : EventData
    {
        [DataMember] public EntityID IssueTicketID { get; set; }
        /// <summary>
        /// Adding and removing are separate members, so one request can change watchers both ways.
        /// Both are typed as IEnumerable, so any sequence of ids can be assigned.
        /// </summary>
        [DataMember] public IEnumerable<EntityID> AddWatcherIDs { get; set; }
        [DataMember] public IEnumerable<EntityID> RemoveWatcherIDs { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class SetPreviewForIssueTicketEventData : EventData
    {
        [DataMember] public EntityID IssueTicketID { get; set; }
        [DataMember] public IssuePreviewImageState ImageUploadState { get; set; }
        /// <summary>
        /// Raw image bytes, carried in the same request as ImageUploadState.
        /// </summary>
        [DataMember] public byte[] ImageBytes { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class DeleteIssueTicketEventData : EventData
    {
        [DataMember] public EntityID IssueTicketID { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    [DataContract]
    public class GetIssuePreviewEventData : EventData
    {
        [DataMember] public EntityID IssueTicketId { get; set; }
    }

    [DataContract]
    public class IssueTicketTypeEventData : EventData
    {
        [DataMember] public IssueTicketType IssueTicketType;
        [DataMember] public List<IssueTicketTypeStatus> IssueTicketTypeStatusList;
        [DataMember] public EventAction Action;
    }
    
}
