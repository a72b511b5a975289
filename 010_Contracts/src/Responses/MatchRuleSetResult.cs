/*
 * Holds the outcome of matching against a naming rule set: either success with the rule that
 * matched, or failure with a reason. Each constructor sets only its own pair and leaves the other
 * member null. The setters are private, so values come only from a constructor or from
 * deserialization.
 */
using System.Reflection;
using Contracts.Data;
using System.Runtime.Serialization;


namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class MatchRuleSetResult
    {
        public MatchRuleSetResult(NamingRule matched_rule)
        {
            Success = true;
            MatchedRule = matched_rule;
        }

        public MatchRuleSetResult() { }

        public MatchRuleSetResult(string fail_reason)
        {
            Success = false;
            FailReason = fail_reason;
        }

        [DataMember]
        public bool Success { get; private set; }

        [DataMember]
        public NamingRule MatchedRule { get; private set; }

        [DataMember]
        public string FailReason { get; private set; }
    }
}
