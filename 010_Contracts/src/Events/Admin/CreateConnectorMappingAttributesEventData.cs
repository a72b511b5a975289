/*
 * Event data carrying a connector name and a list of UnmappedInfo entries. Each entry describes
 * one item by entity type, name, attribute type, default destination and an optional list of enum
 * items.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class CreateConnectorMappingAttributesEventData : EventData
	{
		[DataMember]
		public List<UnmappedInfo> mappings;
		[DataMember]
		public string connector_name;

        public CreateConnectorMappingAttributesEventData() { }
    }

	[DataContract]
	public class UnmappedInfo
	{
		[DataMember]
		public ConnectorMappingEntityType entity_type { get; set; }
		[DataMember]
		public string name;
		[DataMember]
		public AttributeType type;
		[DataMember]
		public string default_destination { get; set; }
		[DataMember]
		public List<string> enum_items { get; set; }
	}
}
