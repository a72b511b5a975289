/*
 * Selects attributes to remove in bulk, using an attribute table type, one attribute id and the
 * attribute type. All three are properties rather than fields.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class BulkRemoveAttributesEventData : EventData
	{
		[DataMember]
		public AttributeTableType attribute_table_type { get; set; } 

		[DataMember]
		public EntityID attribute_id { get; set; }

		[DataMember]
		public AttributeType attribute_type { get; set; }
	}
}
