/*
 * Identifies, by a server guid, the server whose FRS log is to be downloaded.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DownloadFRSLogEventData : EventData
	{
		[DataMember]
		public System.Guid server_id;
	}
}
