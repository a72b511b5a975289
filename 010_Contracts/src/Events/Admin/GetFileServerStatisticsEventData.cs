/*
 * Event data identifying by GUID the file server whose statistics are requested.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetFileServerStatisticsEventData : EventData
	{
		[DataMember]
		public Guid        server_id;

        public GetFileServerStatisticsEventData() { }
    }
}
