/*
 * Explicit values: 0 for not a closure, 1 for the default closure, 2 for any other closure.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public enum TaskClosureStatus
    {
        [EnumMember]
        NotClosure    = 0,
        [EnumMember]
        DefaultClosure = 1,
        [EnumMember]
        NonDefaultClosure = 2
    }
}
