/*
 * Payload giving a registry file and the targets to update: a folder, optionally with its
 * subfolders, one file ID, and a list of file IDs.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class UpdateCADBlockAttributesEventData : EventData
    {
        [DataMember] public FileInfo registry_file;
        [DataMember] public EntityID folder_id;
        [DataMember] public bool include_sub_folders;

        [DataMember] public EntityID file_id;

        [DataMember] public List<EntityID> file_ids;
    }
}
