/*
 * Targets for resetting a folder profile, with eight members valued 0 to 7 in declaration order.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum FolderProfileResetMode
    {
        [EnumMember]InheritedFolderSystem,
        [EnumMember]InheritedFolderUser,
        [EnumMember]InheritedProjectSystem,
        [EnumMember]InheritedProjectUser,
        
        [EnumMember]InheritedSystem,
        [EnumMember]InheritedSystemUser,

        /// <summary>
        /// Folder and FolderSystem follow the inherited groups, so inserting any member above them
        /// shifts their values.
        /// </summary>
        [EnumMember]Folder,
        [EnumMember]FolderSystem,
    }
}
