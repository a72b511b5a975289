/*
 * Identifies, by ID, the task type to delete.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class DeleteTaskTypeEventData : EventData
	{
		[DataMember]
		public EntityID task_type_id;
	}
}
