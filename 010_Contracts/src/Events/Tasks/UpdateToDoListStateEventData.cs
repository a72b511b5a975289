/*
 * Carries states to save and state IDs to delete for the task type given by task_type_id.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class UpdateToDoListStateEventData : EventData
	{
		[DataMember]
		public List<TaskState> states;

		[DataMember]
		public HashSet<EntityID> states_to_del;

		[DataMember]
		public EntityID task_type_id;
	}
}
