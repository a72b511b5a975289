using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
	/// <summary>
	/// List of group access data
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class GroupInfoAccessListResponse : OperationResponse {
		/// <summary>
		/// Null unless the data constructor is used. Error and parameterless constructors leave
		/// Groups null.
		/// </summary>
		[DataMember] List<GroupAccessInfo> _access_list;

		/// <summary>
		/// List of group access data
		/// </summary>
		/// <param name="data">List of group access data</param>
		public GroupInfoAccessListResponse (List<GroupAccessInfo> data) {
			// Keeps the caller's list instance and does not copy it.
			_access_list = data;
		}

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public GroupInfoAccessListResponse() { }

		/// <summary>
		/// List of group access data
		/// </summary>
		/// <param name="level">Indicates success</param>
		/// <param name="error">Error message (if any)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public GroupInfoAccessListResponse(OperationResponseLevel level, string error, string err_code) : base(level, error, err_code) {
		}

		/// <summary>
		/// Response from server containing a list of all groups this user can see (not just the default group)
		/// </summary>
		/// <param name="error">Error message (if any)</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public GroupInfoAccessListResponse ( string error, string err_code) : base(OperationResponseLevel.Error, error, err_code) {
		}

		/// <summary>
		/// Accessible group information
		/// </summary>
		public List<GroupAccessInfo> Groups {
			// Returns the stored list or null. Callers should null-check before enumerating.
			get { return _access_list; }
		}

		/// <summary>
		/// List of group access data
		/// </summary>
		/// <param name="level">Indicates success</param>
		/// <param name="error">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public GroupInfoAccessListResponse(OperationResponseLevel level, string error) : base (level, error) {
		}

		/// <summary>
		/// Response from server containing a list of all groups this user can see (not just the default group)
		/// </summary>
		/// <param name="error">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public GroupInfoAccessListResponse ( string error) : base (OperationResponseLevel.Error, error) {
		}
	}
}
