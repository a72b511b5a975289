/*
 * Carries a search query and a search term, with flags for flattening attributes and using a
 * custom serializer.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class SearchProjectsEventData : EventData
	{
		[DataMember]
		public SearchQuery query;

		[DataMember]
		public bool flatten_attributes;

		[DataMember]
		public string search_term;

		[DataMember]
		public bool use_custom_serializer;
	}
}
