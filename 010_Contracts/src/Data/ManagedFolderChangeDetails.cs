/*
 * Adds the folder name and the kind of folder change to a managed folder change record.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ManagedFolderChangeDetails : ManagedFolderChange
    {
        [DataMember]
        public string folder_name;

        [DataMember]
        public FolderChangeType change_type;
    }
}
