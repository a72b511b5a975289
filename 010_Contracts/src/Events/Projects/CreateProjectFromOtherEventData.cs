/*
 * Extends ProjectEventData, so it also carries project_id. It adds a name, parent, description,
 * attributes, categories and a store ID that starts at -1.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Projects
{
	[DataContract]
	public class CreateProjectFromOtherEventData : ProjectEventData
	{
		[DataMember]
		public string project_name;

		[DataMember]
		public EntityID parent_id;

		[DataMember]
		public string description;

		[DataMember]
		public AttributeValueCollection attributes;

		[DataMember]
		public bool has_cover_image;

		[DataMember]
		public IEnumerable<EntityID> categories;

		[DataMember]
		public long store_id = -1L;
	}
}
