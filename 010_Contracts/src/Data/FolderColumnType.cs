/*
 * Identifies the sixteen columns a folder listing can show, serialized by member name through data
 * contracts; implicit values run in order from Name at 0 to DiskName at 15.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum FolderColumnType
    {
        [EnumMember]Name,

        [EnumMember]Version,

        [EnumMember]FileSize,

        [EnumMember]CheckedOut,

        [EnumMember]OutDated,

        [EnumMember]State,

        [EnumMember]LastServerChange,

        [EnumMember]LastServerChangeBy,

        [EnumMember]FileAttribute,

        [EnumMember]ChangeAttribute,

        [EnumMember]Path,

        [EnumMember]Icon,

        [EnumMember]LastModifiedDate,

        [EnumMember]CreationDate,

        [EnumMember]FileType,

        [EnumMember]DiskName
    }
}
