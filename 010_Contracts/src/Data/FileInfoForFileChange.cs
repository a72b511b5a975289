/*
 * Describes a file for a change: its file and folder ids, name, change attributes, attributes the
 * file still lacks, whether it needs renaming, and any duplicate file id.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Data
{
    [DataContract]
    public class FileInfoForFileChange
    {
        [DataMember]
        public EntityID file_id;
        [DataMember]
        public EntityID folder_id;
        [DataMember]
        public string file_name;
        [DataMember]
        public List<AttributeInfo> file_change_attributes;
        [DataMember]
        public List<AttributeInfo> missing_file_attributes;
        [DataMember]
        public bool needs_rename;
        [DataMember]
        public EntityID duplicate_file_id;
    }
}
