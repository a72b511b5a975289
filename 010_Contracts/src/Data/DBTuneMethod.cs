/*
 * Data-contract enum that names two database tuning methods, with Heuristic as 0 and Basic as 1.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude=true)]
    public enum DBTuneMethod
    {
        [EnumMember]
        Heuristic = 0,
        [EnumMember]
        Basic = 1
    }
}
