/*
 * Lists the IDs of to-do items to purge, with a description that starts as an empty string.
 */
using Contracts.Data;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class PurgeTaskItemEventData : EventData
	{
		[DataMember]
		public List<EntityID> to_do_items;

		[DataMember]
		public string description = "";
	}
}
