/*
 * Payload giving a folder ID and the name to give that folder.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class RenameFolderEventData : EventData
    {
        [DataMember] public string folder_name;

        [DataMember] public EntityID folder_id;
    }
}
