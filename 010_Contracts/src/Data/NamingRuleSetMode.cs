/*
 * Whether a rule set requires every rule to match or just one.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum NamingRuleSetMode
    {
        [EnumMember]MatchesAll,
        [EnumMember]MatchesOne
    }
}
