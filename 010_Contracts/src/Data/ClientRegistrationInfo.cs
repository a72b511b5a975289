using System;
using System.Runtime.Serialization;

namespace Contracts.Data {
	/// <summary>
	/// Contains information about the client registration.
	/// </summary>
	[DataContract]
	public class ClientRegistrationInfo {
		/// <summary>
		/// The client Type 
		/// </summary>
		[DataMember]
		public string client_type;
		/// <summary>
		/// The contracts version used by client
		/// </summary>
		[DataMember]
		public string contracts_version;
		/// <summary>
		/// The version of the client.
		/// </summary>
		[DataMember]
		public string actual_version;
		/// <summary>
		/// The protocol versions supported by the client.
		/// </summary>
		[DataMember]
		public int protocol_version;
		/// <summary>
		/// Whether to allow the client to downgrade its protocol to a lower supported one.
		/// </summary>
		[DataMember]
		public bool downgrade;
		/// <summary>
		/// The clients unique identifier.
		/// </summary>
		[DataMember]
		public Guid guid;
		/// <summary>
		/// Client local gmt offset in minutes
		/// </summary>
		[DataMember]
		public double client_current_gmt_offset;

		/// <summary>
		/// Creates a <c>ClientRegistrationInfo</c> object.
		/// </summary>
		/// <returns>
		/// The created <c>ClientRegistrationInfo</c> object.
		/// </returns>
		public static ClientRegistrationInfo Create() {
			// Only the GMT offset is filled in; the caller sets every other field.
			ClientRegistrationInfo my_info = new ClientRegistrationInfo();
			// Offset in minutes at the current local time, so daylight saving is reflected;
			// UTC+5:30 gives 330.
			double my_offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
			my_info.client_current_gmt_offset = my_offset;
			return my_info;
		}
	}
}
