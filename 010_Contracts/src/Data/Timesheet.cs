/*
 * Serializable timesheet data. A UTC day holds a list of entries, and each entry is tied to a
 * project and a contact, with optional start and end times and attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class TimesheetDay
	{
        public TimesheetDay()
        {
        }

		[DataMember]
		public DateTime day_date_utc;

		/// <summary>
		/// The list starts empty, so entries can be added without a null check.
		/// </summary>
		[DataMember]
		public List<TimesheetEntry> entries = new List<TimesheetEntry>();
	}

	[DataContract]
	public class TimesheetEntry
	{
        public TimesheetEntry()
        {
        }

		[DataMember]
		public EntityID id;

		[DataMember]
		public EntityID project_id;

		[DataMember]
		public DateTime? start_time;

		[DataMember]
		public DateTime? end_time;

		[DataMember]
        public EntityID contact_id;

		[DataMember]
		public string description = "";

		[DataMember]
		public List<AttributeInfo> attributes = new List<AttributeInfo>();
	}
}
