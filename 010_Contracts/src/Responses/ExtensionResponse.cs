using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
	/// <summary>
	/// Response from an extension
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ExtensionResponse : OperationResponse {
		/// <summary>
		/// Defaults to an empty string, so an unset custom response serializes as "" and not null.
		/// The setter can still assign null.
		/// </summary>
		[DataMember] private string _response = "";
		/// <summary>
		/// Guid.Empty means no extension event was set.
		/// </summary>
		[DataMember] private Guid _extension_id = Guid.Empty;

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public ExtensionResponse() {
		}

		/// <summary>
		/// Response from an extension
		/// </summary>
		/// <param name="error">Error message (if any)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ExtensionResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code) {
		}

		/// <summary>
		/// Response from an extension
		/// </summary>
		/// <param name="level">Type of operation response</param>
		/// <param name="message">Message data</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ExtensionResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) {
		}

		/// <summary>
		/// Custom response from an extension
		/// </summary>
		public string CustomResponse {
			get { return _response; }
			set { _response = value; }
		}

		/// <summary>
		/// Extension event id
		/// </summary>
		public Guid ExtensionEventGUID {
			get { return _extension_id; }
			set { _extension_id = value; }
		}

		/// <summary>
		/// Response from an extension
		/// </summary>
		/// <param name="error">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public ExtensionResponse(string error) : base(OperationResponseLevel.Error, error) {
		}
	}
}
