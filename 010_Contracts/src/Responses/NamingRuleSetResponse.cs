using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
	/// <summary>
	/// Response to get naming rules
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class NamingRuleSetResponse : OperationResponse {
		/// <summary>
		/// Null unless one of the rule-carrying constructors is used.
		/// </summary>
		[DataMember] private List<NamingRuleSet> _rule_sets;
		/// <summary>
		/// Assists with integration into other languages or environments
		/// </summary>
		[DataMember]
		public string DetailedError { get; set; }
		/// <summary>
		/// Public field that defaults to true. None of the constructors here clears it, including
		/// the error ones, so it has to be set explicitly when no rule was found.
		/// </summary>
		[DataMember]
		public bool rule_found = true;

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		public NamingRuleSetResponse() {
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="sets">Rules</param>
		public NamingRuleSetResponse(List<NamingRuleSet> sets) {
			_rule_sets = sets;
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="err">Error message (if any or null)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public NamingRuleSetResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) {
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="id">ID of the client requesting the data</param>
		/// <param name="err">Error message (if any or null)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public NamingRuleSetResponse(long id, string err, string err_code) : base(id, OperationResponseLevel.Error, err, err_code) {
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="level">Level of the message</param>
		/// <param name="message">Error message (if any)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public NamingRuleSetResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) {
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="id">ID of the client requesting the rules</param>
		/// <param name="err">Error message (if any or null)</param>
		/// <param name="rules">Rules</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public NamingRuleSetResponse(long id, string err, List<NamingRuleSet> rules, string err_code) : base(id, OperationResponseLevel.Error, err, err_code) {
			// This constructor always sets the Error level, even though it also carries rules.
			_rule_sets = rules;
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="id">ID of the client requesting the rules</param>
		/// <param name="err">Error message (if any or null)</param>
		/// <param name="rules">Rules</param>
		/// <param name="detailed_err">Assists with integration into other languages or environments</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public NamingRuleSetResponse(long id, string err, List<NamingRuleSet> rules, string detailed_err, string err_code) : base(id, OperationResponseLevel.Error, err, err_code) {
			// Level is Error here too, regardless of whether the rules list is populated.
			_rule_sets = rules;
			DetailedError = detailed_err;
		}

		/// <summary>
		/// Naming rules
		/// </summary>
		public List<NamingRuleSet> RuleSets {
			// May be null, depending on which constructor was used.
			get { return _rule_sets; }
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="err">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public NamingRuleSetResponse(string err) : base(OperationResponseLevel.Error, err) {
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="id">ID of the client requesting the data</param>
		/// <param name="err">Error message (if any or null)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public NamingRuleSetResponse(long id, string err) : base(id, OperationResponseLevel.Error, err) {
		}

		/// <summary>
		/// Response to get naming rules
		/// </summary>
		/// <param name="id">ID of the client requesting the rules</param>
		/// <param name="err">Error message (if any or null)</param>
		/// <param name="rules">Rules</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public NamingRuleSetResponse(long id, string err, List<NamingRuleSet> rules) : base(id, OperationResponseLevel.Error, err) {
			// Same as the non-obsolete overload but without an error code, and the level is still
			// forced to Error.
			_rule_sets = rules;
		}
	}
}
