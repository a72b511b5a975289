/*
 * Identifies the single project whose preview is requested.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class GetProjectPreviewEventData : EventData
	{
		[DataMember]
		public EntityID project_id;
	}
}
