/*
 * Four scopes a folder profile can take, from the folder alone up through system-wide inheritance.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum FolderProfileMode
    {
        [EnumMember]FolderOnly,
        [EnumMember]FolderInherit,
        [EnumMember]ProjectInherit,
        [EnumMember]SystemInherit
    }
}
