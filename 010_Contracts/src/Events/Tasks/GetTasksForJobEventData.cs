/*
 * Requests the tasks of one job, with flags to also include the tasks of its parents and children.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class GetTasksForJobEventData : EventData
	{
		[DataMember]
		public EntityID JobId;

		[DataMember]
		public bool GetParentsTasks;

		[DataMember]
		public bool GetChildrenTasks;
	}
}
