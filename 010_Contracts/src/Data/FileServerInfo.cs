/*
 * Describes a file server: addresses, name, GUID, activity, default store, auth keys and public
 * key. last_hello_utc starts at DateTime.MinValue until set. ToString shows only server_name,
 * which may be null.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class FileServerInfo {
		[DataMember] public int id;
		[DataMember] public string address;
		[DataMember] public string local_address;
		[DataMember] public string server_name;
		[DataMember] public Guid guid;
		[DataMember] public bool active;
		[DataMember] public DateTime last_hello_utc = DateTime.MinValue;
		[DataMember] public long default_store_id;
		[DataMember] public string default_store_name;
		[DataMember] public string incoming_auth_key;
		[DataMember] public string outgoing_auth_key;
		[DataMember] public byte[] public_key;

		public override string ToString() {
			return this.server_name;
		}
	}
}
