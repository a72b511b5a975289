/*
 * Identifies, by ID, the single project that a delete event applies to.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class DeleteProjectEventData : EventData
	{
		[DataMember]
		public EntityID project_id;
	}
}
