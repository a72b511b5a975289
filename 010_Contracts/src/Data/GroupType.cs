/*
 * Group origin, serialized by name, with Default as value 0 and so the default value.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum GroupType
    {
        [EnumMember]Default,
        [EnumMember]Custom,
        [EnumMember]ActiveDirectory
    }
}
