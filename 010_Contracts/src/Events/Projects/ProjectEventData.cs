/*
 * Base event payload that adds one project_id to EventData for project events.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class ProjectEventData : EventData
	{
		[DataMember]
		public EntityID project_id;
	}
}
