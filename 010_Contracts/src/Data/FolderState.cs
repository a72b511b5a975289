/*
 * Folder condition values, serialized by name: OK is 0, Deleted 1 and CheckedOut 2.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum FolderState
    {
        [EnumMember]OK,
        [EnumMember]Deleted,
        [EnumMember]CheckedOut
    }
}
