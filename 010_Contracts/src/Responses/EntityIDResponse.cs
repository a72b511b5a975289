using Contracts.Data;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Contracts.Responses
{
	/// <summary>
	/// Response to a get Entity ID request (Entity has an ID)
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class EntityIDResponse : OperationResponse {
		/// <summary>
		/// Set only by the JsonConstructor overload. The other constructors leave EntityID null.
		/// </summary>
		[DataMember] EntityID _id;

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="task_id">Task id of the associate request</param>
		public EntityIDResponse(long task_id) : base(task_id) {
		}

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public EntityIDResponse() {
		}

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="task_id">Task id of the associate request</param>
		/// <param name="id">Asset ID</param>
		[JsonConstructor]
		public EntityIDResponse(long task_id, EntityID id) : base(task_id) {
			// Json.NET uses this constructor when deserializing, matching the JSON properties to
			// task_id and id by name. Renaming these parameters would stop the values binding.
			_id = id;
		}

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="error">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public EntityIDResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code) {
		}

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="level">Type of operation response (error, etc.)</param>
		/// <param name="message">Message data</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public EntityIDResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) {
		}

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="client_id">Originating client</param>
		/// <param name="error">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public EntityIDResponse(int client_id, string error, string err_code) : base(client_id, OperationResponseLevel.Error, error, err_code) {
		}

		/// <summary>
		/// Specified Asset ID
		/// </summary>
		public EntityID EntityID {
			// Null for error, task-only and parameterless constructions.
			get { return _id; }
		}

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="error">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public EntityIDResponse(string error) : base(OperationResponseLevel.Error, error) {
		}

		/// <summary>
		/// Create a response to pass a single Asset ID
		/// </summary>
		/// <param name="client_id">Originating client</param>
		/// <param name="error">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public EntityIDResponse(int client_id, string error) : base(client_id, OperationResponseLevel.Error, error) {
		}
	}
}
