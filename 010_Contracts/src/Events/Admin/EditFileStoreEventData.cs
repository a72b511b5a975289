/*
 * Event data for editing a file store identified by a long ID: a primary flag, a name and a map of
 * setting values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class EditFileStoreEventData : EventData
	{
		[DataMember]
		public long id;
		[DataMember]
		public bool is_primary;
		[DataMember]
		public string store_name;
		[DataMember]
		public Dictionary<string, string> values = new Dictionary<string, string>();
	}
}
