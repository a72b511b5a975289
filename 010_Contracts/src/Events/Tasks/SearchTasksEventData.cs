/*
 * Wraps one SearchQuery as the payload of a task search.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Tasks
{
	[DataContract]
	public class SearchTasksEventData : EventData
	{
		[DataMember]
		public SearchQuery query;
	}
}
