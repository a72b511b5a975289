/*
 * Payload listing file IDs and one folder ID for which file change operation data is requested.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class GetDataForFileChangeOpEventData : EventData
    {
        [DataMember] public List<EntityID> file_ids;
        [DataMember] public EntityID folder_id;
    }
}
