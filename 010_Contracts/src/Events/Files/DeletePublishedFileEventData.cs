/*
 * Payload naming one published item, by numeric id, to delete.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class DeletePublishedFileEventData : EventData
    {
        [DataMember] public long id;
    }
}
