/*
 * Event data choosing which server log type to fetch, with a GetAll flag.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class GetLogFileEventData : EventData
	{
		[DataMember]
		public ServerLogFileType    LogType;
		[DataMember]
		public bool                 GetAll;

        public GetLogFileEventData() { }
    }
}
