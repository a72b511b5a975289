/*
 * Gives the new parent and project for moved tasks, plus a map from ID to new order position that
 * starts empty.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class MoveTaskItemEventData : EventData
	{
		[DataMember]
		public EntityID new_parent;

		[DataMember]
		public EntityID new_project;

		[DataMember]
		public Dictionary<EntityID, int> new_order = new Dictionary<EntityID, int>();
	}
}
