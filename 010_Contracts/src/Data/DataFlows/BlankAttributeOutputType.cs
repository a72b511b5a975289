/*
 * Three choices (skip, null or empty) for writing out a blank attribute; implicit values run 0 to
 * 2.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum BlankAttributeOutputType
    {
        [EnumMember]
        SkipValue,
        [EnumMember]
        NullValue,
        [EnumMember]
        EmptyValue
    }
}
