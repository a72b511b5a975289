/*
 * Event data listing the predefined change descriptions to delete. It uses a HashSet, where
 * duplicates are judged by EntityID's own equality.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class DeletePredefinedChangeDescriptionEventData : EventData
	{
		[DataMember]
		public HashSet<EntityID>	desc_to_delete = new HashSet<EntityID>();
	}
}
