using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses {
	/// <summary>
	/// Response to to pass info about a custom Workflow Stage other than Message responses
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class ScriptInputsResponse : OperationResponse {
		/// <summary>
		/// Serialized by DataContractSerializer even though it is private. Stays null unless the
		/// inputs constructor is used, so error responses carry no inputs and callers must check
		/// for null.
		/// </summary>
		[DataMember] IEnumerable<ScriptInput> _inputs;

		/// <summary>
		/// Create a response to pass info about a custom Workflow Stage other than Message responses
		/// </summary>
		 /// <param name="inputs">List of user inputs requested by script</param>
		public ScriptInputsResponse(IEnumerable<ScriptInput> inputs) {
			// The sequence is stored as given, not copied. A lazily evaluated enumerable is only
			// run when the response is serialized or read.
			_inputs = inputs;
		}

		/// <summary>
		/// Create a response to pass info about a custom Workflow Stage other than Message responses
		/// </summary>
		/// <param name="err">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ScriptInputsResponse(string err, string err_code)  : base(OperationResponseLevel.Error, err, err_code) {
		}

		/// <summary>
		/// Create a response to pass info about a custom Workflow Stage other than Message responses
		/// </summary>
		/// <param name="level">Type of message or error</param>
		/// <param name="message">Message transmitted</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ScriptInputsResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) {
		}

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public ScriptInputsResponse() { }
		
		/// <summary>
		/// Information about inputs needed by spawned task
		/// </summary>
		public IEnumerable<ScriptInput> Inputs {
			// Returns null for any response built through an error or level constructor, or the
			// parameterless one.
			get { return _inputs; }
		}

		/// <summary>
		/// Create a response to pass info about a custom Workflow Stage other than Message responses
		/// </summary>
		/// <param name="err">Error message (if any) or null</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public ScriptInputsResponse(string err) : base(OperationResponseLevel.Error, err) {
		}

	}
}
