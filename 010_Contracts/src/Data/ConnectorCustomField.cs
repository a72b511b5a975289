/*
 * Serializable description of a custom field that a connector maps from a source field to a
 * destination field for one entity type, with its allowed attribute types and optional list items.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Data
{
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConnectorCustomField
    {
        [DataMember]
        public string source_field { get; set; }

        [DataMember]
        public string destination_field { get; set; }

        /// <summary>
        /// A list rather than the single attribute_type of ConnectorDefaultMapping, so one custom
        /// field can allow several attribute types.
        /// </summary>
        [DataMember]
        public List<AttributeType> attribute_types { get; set; }

        [DataMember]
        public ConnectorMappingEntityType entity_type { get; set; }

        [DataMember]
        public List<string> list_items { get; set; }

        /// <summary>
        /// list_items stays null unless passed, and attribute_types is stored as given, including
        /// null.
        /// </summary>
        public ConnectorCustomField(ConnectorMappingEntityType entity_type, string source_field, string destination_field, List<AttributeType> attribute_types, List<string> list_items = null)
        {
            this.entity_type = entity_type;
            this.source_field = source_field;
            this.destination_field = destination_field;
            this.attribute_types = attribute_types;
            this.list_items = list_items;
        }

        /// <summary>
        /// Leaves every member at its default: null strings and lists, and the zero value of
        /// entity_type.
        /// </summary>
        public ConnectorCustomField()
        { }
    }
}
