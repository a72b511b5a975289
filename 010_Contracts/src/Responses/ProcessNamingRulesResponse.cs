/*
 * Returns the outcome of applying naming rules to a name: the result kind, the usable name, the
 * chosen attribute values, the rule sets, the matched rule and several flags. It is built either
 * from separate values or by copying from a ProcessNamingRulesResult. The error forms set only the
 * base level and message.
 */
using System.Collections.Generic;
using System.Reflection;
using Contracts.Data;
using System.Runtime.Serialization;


namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class ProcessNamingRulesResponse : OperationResponse
    {
        /// <summary>
        /// Takes the values directly. FileExists, MatchedRule, FinalName and PromptForNamingRules
        /// stay at their defaults here.
        /// </summary>
        public ProcessNamingRulesResponse(List<NamingRuleSet> sets, AttributeValueCollection chosen_attribute_values,
            ProcessNameResult result, string usable_name, bool has_been_renamed, bool apply_rule_and_components_to_all)
        {
            RuleSets = sets;
            Result = result;
            ChosenAttributeValues = chosen_attribute_values;
            UsableName = usable_name;
            HasBeenRenamed = has_been_renamed;
            ApplyRuleAndComponentsToAll = apply_rule_and_components_to_all;
        }

        /// <summary>
        /// Copies every member except FinalName, and also takes Message from the result's Response.
        /// Both process_result and its Response are dereferenced without a check, so neither may be
        /// null.
        /// </summary>
        public ProcessNamingRulesResponse(ProcessNamingRulesResult process_result)
        {
            Result = process_result.Result;
            ChosenAttributeValues = process_result.ChosenAttributeValues;
            UsableName = process_result.UsableName;
            HasBeenRenamed = process_result.HasBeenRenamed;
            ApplyRuleAndComponentsToAll = process_result.ApplyRuleAndComponentsToAll;
            FileExists = process_result.FileExists;
            RuleSets = process_result.RuleSets;
            MatchedRule = process_result.MatchedRule;
            Message = process_result.Response.Message;
            PromptForNamingRules = process_result.PromptForNamingRules;
        }

        /// <summary>
        /// Error form: every naming member stays at its default.
        /// </summary>
        public ProcessNamingRulesResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) { }

        public ProcessNamingRulesResponse() { }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ProcessNamingRulesResponse(string err) : base(OperationResponseLevel.Error, err) { }

        [DataMember]
        public AttributeValueCollection ChosenAttributeValues { get; set; }

        [DataMember]
        public ProcessNameResult Result { get; set; }

        [DataMember]
        public string UsableName { get; set; }

        [DataMember]
        public bool HasBeenRenamed { get; set; }

        [DataMember]
        public bool FileExists { get; set; }

        [DataMember]
        public bool ApplyRuleAndComponentsToAll { get; set; }

        [DataMember]
        public List<NamingRuleSet> RuleSets { get; set; }

        /// <summary>
        /// No constructor assigns this, so it stays null unless it is set after construction.
        /// </summary>
        [DataMember]
        public string FinalName { get; set; }

        [DataMember]
        public NamingRule MatchedRule { get; set; }

        [DataMember]
        public bool PromptForNamingRules { get; set; }
    }
}
