/*
 * Two project types numbered from 1, so the zero default matches neither named value.
 */
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum TDProjectType
    {
        [EnumMember]
        NetworkRedirect = 1,
        [EnumMember]
        CheckInCheckOut = 2
    }
}
