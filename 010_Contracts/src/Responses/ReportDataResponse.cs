using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
	/// <summary>
	/// Response to pass report data (for certain usages)
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class ReportDataResponse : OperationResponse {
		/// <summary>
		/// Null on error responses and after the parameterless constructor. Only the reports
		/// constructor assigns it.
		/// </summary>
		[DataMember] private List<ServerReport> _reports;

		/// <summary>
		/// Create a response to pass report data (for certain usages)
		/// </summary>
		/// <param name="reports">List of report data</param>
		public ReportDataResponse(List<ServerReport> reports) {
			// Stores the caller's list itself. Later changes to that list show up in this
			// response.
			_reports = reports;
		}

		/// <summary>
		/// Create a response to pass report data (for certain usages)
		/// </summary>
		/// <param name="err">Error message</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ReportDataResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) {
		}

		/// <summary>
		/// Create a response to pass report data (for certain usages)
		/// </summary>
		/// <param name="response_level">OperationResponseLevel indicating success/informational/error</param>
		/// <param name="err">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public ReportDataResponse(OperationResponseLevel response_level, string err, string err_code) : base(response_level, err, err_code) {
		}

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public ReportDataResponse() {
		}

		/// <summary>
		/// Data / Reports / Count
		/// </summary>
		public List<ServerReport> Reports {
			// Callers can change the returned list in place, because it is the same instance that
			// gets serialized.
			get { return _reports; }
		}

		/// <summary>
		/// Create a response to pass report data (for certain usages)
		/// </summary>
		/// <param name="err">Error message</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public ReportDataResponse (string err) : base (OperationResponseLevel.Error, err) {
		}
	}
}
