/*
 * Carries a file server's GUID, store ID, incoming and outgoing auth keys, master public key and
 * two flags as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class EditFileServerResult {
		[DataMember] public bool creating;
		[DataMember] public bool able_to_communicate_sync_rules;
		[DataMember] public Guid server_id;
		[DataMember] public long store_id;
		[DataMember] public string incoming_auth_key;
		[DataMember] public string outgoing_auth_key;
		[DataMember] public byte[] master_public_key;
	}
}
