/*
 * Names the entity, by id and type, whose issue tickets are to be exported.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.IssueTracking
{
    [DataContract]
    public class ExportIssueTicketsEventData : EventData
    {
        [DataMember] public EntityID EntityId { get; set; }
        [DataMember] public EntityType EntityType { get; set; }
    }
}
