/*
 * Kinds of folder, serialized by name, with Normal as value 0 and so the default.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum FolderType
    {
        [EnumMember]Normal,
        [EnumMember]Managed,
        [EnumMember]TDProjectFolder
    }
}
