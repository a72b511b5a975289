/*
 * Is a serializable record of one checked-out item: its entity type, ids, paths and name, the
 * checkout date, a machine key and a reminder type. It also holds a count of days checked out that
 * defaults to 0.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class CheckoutEntity
	{
		[DataMember]
		public EntityType entity_type;
		[DataMember]
		public string path;
		[DataMember]
		public string job_path;
		[DataMember]
		public string folder_path;
		[DataMember]
		public string item_name;
		[DataMember]
		public EntityID entity_id;
		[DataMember]
		public EntityID project_id;
		[DataMember]
		public EntityID parent_folder_id;
		[DataMember]
		public DateTime checkout_date;
		[DataMember]
		public string machine_key;
		[DataMember]
		public CheckInReminderType check_in_reminder_type;
		[DataMember]
		public int num_of_days_checked_out = 0;
	}
}
