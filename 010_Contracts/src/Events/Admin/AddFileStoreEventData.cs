/*
 * Event data for adding a file store: a primary flag, name, server ID, store type and a
 * string-to-string map of further values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class AddFileStoreEventData : EventData
	{
		[DataMember]
		public bool is_primary;
		[DataMember]
		public string store_name;
		[DataMember]
		public int server_id;
		[DataMember]
		public FileStoreType file_store_type;
		/// <summary>
		/// The initializer runs only for objects built in code; DataContractSerializer skips
		/// constructors and initializers, so a payload without this member leaves it null.
		/// </summary>
		[DataMember]
		public Dictionary<string, string> values = new Dictionary<string, string>();
	}
}
