/*
 * Event data choosing a server ID, a sync mode and a date for a synchronization run.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class RunFRSSynchronizationEventData : EventData
	{
		[DataMember]
		public int server_id;
		[DataMember]
		public FRSSyncMode sync_mode;
		/// <summary>
		/// DateTime.MinValue is also default(DateTime), so the field reads the same whether the
		/// object is built in code or deserialized without this member.
		/// </summary>
		[DataMember]
		public DateTime date_time = DateTime.MinValue;

        public RunFRSSynchronizationEventData() { }
    }
}
