using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
	/// <summary>
	/// Returns group information (ID, name, description) associated with user ID's in an event
	/// This is usually used in a response from an old style "query"
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class GroupInfoListResponse : OperationResponse {
		/// <summary>
		/// Assigned only by the two info constructors. Level-based constructors leave it null.
		/// </summary>
		[DataMember] List<GroupInfo> _groups;

		/// <summary>
		/// ctr to create a response from the given data
		/// </summary>
		/// <param name="info">List of group descriptions</param>
		public GroupInfoListResponse(List<GroupInfo> info) {
			// The list is held by reference, not copied.
			_groups = info;
		}

		/// <summary>
		/// ctr for serialization
		/// </summary>
		public GroupInfoListResponse() { }

		/// <summary>
		/// ctr to create a response from the given data
		/// </summary>
		/// <param name="info">List of group descriptions</param>
		/// <param name="event_id">Originating event</param>
		public GroupInfoListResponse (List<GroupInfo> info, long event_id) : base (event_id) {
			// Same as the single-argument constructor, but it also passes event_id to the base so
			// the response can be tied to its event.
			_groups = info;
		}

		/// <summary>
		/// Create a response to pass a list of group information
		/// </summary>
		/// <param name="level">Type of operation response</param>
		/// <param name="message">Message as needed</param>
		/// <param name="err_code">Error code (if status is an error and a code is defined). null if none.</param>
		public GroupInfoListResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) {
		}

		/// <summary>
		/// List of group descriptions
		/// </summary>
		public List<GroupInfo> Groups {
			// May be null on error responses.
			get { return _groups; }
		}

		/// <summary>
		/// Create a response to pass a list of group information
		/// </summary>
		/// <param name="level">Type of operation response</param>
		/// <param name="message">Message as needed</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public GroupInfoListResponse(OperationResponseLevel level, string message) : base(level, message) {
		}
	}
}
