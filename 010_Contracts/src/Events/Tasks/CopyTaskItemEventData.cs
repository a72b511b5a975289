/*
 * Maps task IDs to strings and names the entity, and its type, that the tasks are copied to.
 */
using Contracts.Data;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class CopyTaskItemEventData : EventData
	{
		[DataMember]
		public Dictionary<EntityID, string> task_ids;

		[DataMember]
		public EntityID copy_to_id;

		[DataMember]
		public EntityType copy_to_type;
	}
}
