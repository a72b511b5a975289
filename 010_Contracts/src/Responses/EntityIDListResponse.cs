using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Contracts.Responses
{
	/// <summary>
	/// Response to get a list of Entity IDs
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class EntityIDListResponse : OperationResponse {
		/// <summary>
		/// Initialised here, so every constructor, including the error ones, starts with an empty
		/// list rather than null.
		/// </summary>
		[DataMember] List<EntityID> _ids = new List<EntityID>();

		/// <summary>
		/// Create a response to get a list of Asset IDs
		/// </summary>
		/// <param name="task_id">Task id of the associate request</param>
		public EntityIDListResponse(long task_id) : base(task_id) {
		}

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public EntityIDListResponse() {
		}
		/// <summary>
		/// Create a response to pass a list of Asset IDs
		/// </summary>
		/// <param name="error">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public EntityIDListResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code) {
		}

		/// <summary>
		/// Create a response to pass a list of Asset IDs
		/// </summary>
		/// <param name="level">Type of operation response received</param>
		/// <param name="message">Message data</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public EntityIDListResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) {
		}

		/// <summary>
		/// Create a response to pass a list of Asset IDs
		/// </summary>
		/// <param name="client_id">Originating client</param>
		/// <param name="error">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public EntityIDListResponse(int client_id, string error, string err_code) : base(client_id, OperationResponseLevel.Error, error, err_code) {
		}

		/// <summary>
		/// List of Asset IDs
		/// </summary>
		public List<EntityID> EntityIDs {
			// This is the live list, so callers fill the response by adding to it, since no
			// constructor accepts IDs. It is never null unless a deserializer assigns null.
			get { return _ids; }
		}

		/// <summary>
		/// Create a response to pass a list of Asset IDs
		/// </summary>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public EntityIDListResponse(string error) : base(OperationResponseLevel.Error, error) {
		}

		/// <summary>
		/// Create a response to pass a list of Asset IDs
		/// </summary>
		/// <param name="client_id">Originating client</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public EntityIDListResponse(int client_id, string error) : base(client_id, OperationResponseLevel.Error, error) {
		}
	}
}
