/*
 * Payload naming a source entity and the destination folder for a link.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class LinkFileEventData : EventData
    {
        [DataMember] public EntityID dest_folder_id;

        [DataMember] public EntityID src_id;
    }
}
