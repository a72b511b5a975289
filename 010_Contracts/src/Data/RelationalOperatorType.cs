/*
 * Comparison operator choice: equal, greater than or less than; serialized by name.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum RelationalOperatorType
    {
        [EnumMember]Equals,
        [EnumMember]GreaterThan,
        [EnumMember]LessThan
    }
}
