/*
 * Describes one upload item: destination data, a folder flag, a local event ID, and UTC creation
 * and modification times that start at DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
	[DataContract]
	public class TDUploadData
	{
		[DataMember]
		public DateTime creation_date_utc = DateTime.MinValue;

		[DataMember]
		public string dest_data;

		[DataMember]
		public bool is_folder;

		[DataMember]
		public long local_event_id;

		[DataMember]
		public DateTime modified_date_utc = DateTime.MinValue;
	}
}
