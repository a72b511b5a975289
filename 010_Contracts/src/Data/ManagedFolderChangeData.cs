/*
 * Tree of managed-folder changes. Each node holds one folder change, the file changes under it and
 * child nodes of the same type, nested to any depth.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Reflection;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ManagedFolderChangeData
    {
        [DataMember]
        public ManagedFolderChangeDetails managed_folder_change;

        [DataMember]
        public List<ManagedFolderChangeData> sub_managed_folder_change_details;

        [DataMember]
        public List<FileChangeDetails> file_changes;
    }
}
