/*
 * Whether a project's customisation is inherited (0, the default) or enabled (1), serialized by
 * name.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public enum ProjectTDCustomisationState
    {
        [EnumMember]
        Inherited,
        [EnumMember]
        Enabled,
    }
}
