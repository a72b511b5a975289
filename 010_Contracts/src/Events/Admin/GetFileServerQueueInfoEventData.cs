/*
 * Event data identifying by GUID the file server whose queue information is requested.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetFileServerQueueInfoEventData : EventData
	{
		[DataMember]
		public Guid        server_id;

        public GetFileServerQueueInfoEventData() { }
    }
}
