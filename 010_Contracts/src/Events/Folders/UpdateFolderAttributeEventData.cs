/*
 * Payload updating one folder's attributes with IDs of attributes to delete and AttributeInfo
 * entries to set.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Folders
{
    [DataContract]
    public class UpdateFolderAttributeEventData : EventData
    {
        [DataMember] public EntityID folder_id;
        [DataMember] public List<EntityID> folder_attribs_to_delete;
        [DataMember] public List<AttributeInfo> folder_attribs_to_set;
    }
}
