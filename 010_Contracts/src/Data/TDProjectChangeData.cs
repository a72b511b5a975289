/*
 * Root of a change tree: one project history record and the managed-folder change trees beneath
 * it.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Reflection;

namespace Contracts.Data
{

    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TDProjectChangeData
    {
        [DataMember]
        public TDProjectHistory td_project_change;

        [DataMember]
        public List<ManagedFolderChangeData> sub_managed_folder_change_details;
    }
}
