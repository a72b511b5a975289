/*
 * Lists the ids of the folders to move and a destination id, with a flag telling whether that
 * destination is a folder.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class MoveFoldersEventData : EventData
    {
        [DataMember] public EntityID destination_id = null;
        [DataMember] public bool is_destination_folder = false;
        [DataMember] public List<EntityID> folder_ids = null;
    } // end of class MoveFoldersEventData
} // end of namespace Contracts.Events.Folders
