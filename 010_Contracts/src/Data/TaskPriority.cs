/*
 * Explicit values rise from Trivial 0 to Critical 4, so numeric comparison such as High > Low
 * follows severity.
 */
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum TaskPriority
    {
        [EnumMember]
        Trivial = 0,
        [EnumMember]
        Low = 1,
        [EnumMember]
        Medium = 2,
        [EnumMember]
        High = 3,
        [EnumMember]
        Critical = 4
    }
}
