/*
 * Pairs a file ID with a td_project_id for a download request.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
	[DataContract]
	public class DownloadTDProjectFileEventData : EventData
	{
		[DataMember]
		public EntityID file_id;

		[DataMember]
		public EntityID td_project_id;
	}
}
