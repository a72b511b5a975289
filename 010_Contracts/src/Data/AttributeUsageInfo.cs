/*
 * Serializable summary of one attribute's usage: its id, name, type, system flag and two entity
 * counts.
 */
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[DataContract]
	public class AttributeUsageInfo
	{
		/// <summary>
		/// These write-only setters fill attribute_id one part at a time and create an EntityID on
		/// first use. Unlike id_id elsewhere in this document, they edit the existing object in
		/// place.
		/// </summary>
		public long set_id { set { if (attribute_id == null) attribute_id = new EntityID(); attribute_id.ID = value; } }
		public int set_server_id { set { if (attribute_id == null) attribute_id = new EntityID(); attribute_id.ServerID = value; } }

		[DataMember]
		public EntityID attribute_id { get; set; }

		[DataMember]
		public string attribute_name { get; set; }

		[DataMember]
		public int entity_count { get; set; }

		[DataMember]
		public int entity_with_doc_reference_count { get; set; }

		[DataMember]
		public AttributeType attribute_type { get; set; }

		[DataMember]
		public bool is_system_attribute { get; set; }
	}
}
