/*
 * Payload listing the IDs of files to purge.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class PurgeFilesEventData : EventData
    {
        [DataMember] public List<EntityID> file_ids;
    }
}
