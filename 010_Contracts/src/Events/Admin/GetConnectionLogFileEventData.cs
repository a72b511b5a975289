/*
 * Event data bounding a connection-log request by a start date and an end date.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetConnectionLogFileEventData : EventData
	{
		[DataMember]
		public DateTime    start_date;
		[DataMember]
		public DateTime    end_date;

        public GetConnectionLogFileEventData() { }
    }
}
