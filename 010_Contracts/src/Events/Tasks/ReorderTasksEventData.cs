/*
 * Moves a set of task IDs to an integer position under a parent, with a flag saying whether that
 * parent is a project.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class ReorderTasksEventData : EventData
	{
		[DataMember]
		public List<EntityID> task_ids;

		[DataMember]
		public int new_position;

		[DataMember]
		public EntityID parent_id;

		[DataMember]
		public bool parent_is_project;
	}
}
