/*
 * Names a source entity, a kind of target and a list of target IDs for propagating attributes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class PropagateAttributesEventData : EventData
	{
		[DataMember]
		public EntityID from_id;

		[DataMember]
		public PropagateAttributesTarget target_type;

		[DataMember]
		public List<EntityID> target_set;
	}
}
