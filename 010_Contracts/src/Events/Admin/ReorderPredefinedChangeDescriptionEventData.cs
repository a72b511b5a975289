/*
 * Event data giving the new order of predefined change descriptions as a list of IDs, for one
 * ChangeDescriptionType.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class ReorderPredefinedChangeDescriptionEventData : EventData
	{
		[DataMember]
		public List<EntityID>		new_order;
		[DataMember]
		public ChangeDescriptionType entity_type;
	}
}
