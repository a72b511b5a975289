using Contracts.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
	/// <summary>
	/// Response to process a name
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class ProcessNameResponse : OperationResponse {
		/// <summary>
		/// Public and a DataMember. The RuleSets property wraps the same list and is also a
		/// DataMember, so DataContractSerializer writes it twice.
		/// </summary>
		[DataMember] public List<NamingRuleSet> _rule_sets;
		/// <summary>
		/// Rule sets
		/// </summary>
		[JsonIgnore]
		[DataMember]
		public List<NamingRuleSet> RuleSets {
			// Excluded from Json.NET output by JsonIgnore, so JSON carries the rule sets only
			// through the public field.
			get { return _rule_sets; }
			set { _rule_sets = value; }
		}
		/// <summary>
		/// Did the name match a rule and will it be renamed?
		/// </summary>
		[DataMember]
		public ProcessNameResult Result { get; set; }
		/// <summary>
		/// Name to which the file will be renamed
		/// </summary>
		[DataMember]
		public string FinalName { get; set; }
		/// <summary>
		/// Rule that caused the rename
		/// </summary>
		[DataMember]
		public NamingRule MatchedRule { get; set; }
		/// <summary>
		/// ID of matching file with different case if unable to rename because of different case
		/// </summary>
		[DataMember]
		public EntityID NameExistsFileID { get; set; }

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		public ProcessNameResponse() {
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="sets">Rule sets</param>
		/// <param name="result">Did the name match a rule and will it be renamed?</param>
		public ProcessNameResponse(List<NamingRuleSet> sets, ProcessNameResult result) {
			// The list is stored by reference. FinalName, MatchedRule and NameExistsFileID stay
			// null unless a longer overload sets them.
			_rule_sets = sets;
			Result = result;
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="sets">Rule sets</param>
		/// <param name="result">Did the name match a rule and will it be renamed?</param>
		/// <param name="final_name">Name to which the file will be renamed</param>
		public ProcessNameResponse(List<NamingRuleSet> sets, ProcessNameResult result, string final_name)
			: this(
				sets,
				result) {
			// Chains to the two-argument constructor, so sets and result are assigned before
			// FinalName.
			FinalName = final_name;
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="sets">Rule sets</param>
		/// <param name="matched_rule">Rule that caused the rename</param>
		/// <param name="result">Did the name match a rule and will it be renamed?</param>
		/// <param name="final_name">Name to which the file will be renamed</param>
		public ProcessNameResponse(List<NamingRuleSet> sets, NamingRule matched_rule, ProcessNameResult result, string final_name)
			: this(
				sets,
				result,
				final_name) {
			// Chains through the three-argument overload, then sets MatchedRule last.
			MatchedRule = matched_rule;
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="sets">Rule sets</param>
		/// <param name="result">Did the name match a rule and will it be renamed?</param>
		/// <param name="final_name">Name to which the file will be renamed</param>
		/// <param name="name_exists_id">ID of matching file with different case</param>
		public ProcessNameResponse(List<NamingRuleSet> sets, ProcessNameResult result, string final_name, EntityID name_exists_id)
			: this(
				sets,
				result,
				final_name) {
			// Chains through the three-argument overload. MatchedRule is left null in this
			// overload.
			NameExistsFileID = name_exists_id;
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="sets">Rule sets</param>
		/// <param name="matched_rule">Rule that caused the rename</param>
		/// <param name="result">Did the name match a rule and will it be renamed?</param>
		/// <param name="final_name">Name to which the file will be renamed</param>
		/// <param name="name_exists_id">ID of matching file with different case</param>
		public ProcessNameResponse(List<NamingRuleSet> sets, NamingRule matched_rule, ProcessNameResult result, string final_name, EntityID name_exists_id)
			: this(
				sets,
				result,
				final_name,
				name_exists_id) {
			// Chains through the four-argument overload that sets NameExistsFileID, then adds
			// MatchedRule. All five values end up set.
			MatchedRule = matched_rule;
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="result">Did the name match a rule and will it be renamed?</param>
		public ProcessNameResponse(ProcessNameResult result) {
			// Leaves the rule sets and all other details null. Only Result is meaningful.
			Result = result;
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="err">Error message (if any)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ProcessNameResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) {
		}

		/// <summary>
		/// Create a response to pass whether or not the name matched a rule and will be renamed
		/// </summary>
		/// <param name="err">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public ProcessNameResponse(string err) : base(OperationResponseLevel.Error, err) {
		}
	}
}
