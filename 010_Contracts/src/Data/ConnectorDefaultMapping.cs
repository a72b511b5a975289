/*
 * Stored default mapping from a source field to a destination field for one connector entity type,
 * with a single attribute type and optional list items. id_id and id_serverid expose parts of the
 * composite EntityID as flat values. Each setter rebuilds the whole EntityID and keeps the parts
 * it does not change.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Contracts.Data
{
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConnectorDefaultMapping : BaseEFEntity, IImportTarget
    {
        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// Reads 0 when id is null. The setter first creates an empty EntityID so its ServerID and
        /// ServerGUID can be copied; for example, id (5, 2, g) with id_id set to 9 becomes (9, 2,
        /// g).
        /// </summary>
        public long id_id
        {
            get { return this.id == null ? 0 : this.id.ID; }
            set
            {
                if (this.id == null)
                    this.id = new EntityID();
                this.id = new EntityID(value, this.id.ServerID, this.id.ServerGUID);
            }
        }

        /// <summary>
        /// Same pattern as id_id, but only the server part is replaced and ID and ServerGUID carry
        /// over.
        /// </summary>
        public int id_serverid
        {
            get { return this.id == null ? 0 : this.id.ServerID; }
            set
            {
                if (this.id == null)
                    this.id = new EntityID();
                this.id = new EntityID(this.id.ID, value, this.id.ServerGUID);
            }
        }

        [DataMember]
        public string source_field { get; set; }

        [DataMember]
        public string destination_field { get; set; }

        [DataMember]
        public AttributeType attribute_type { get; set; }

        [DataMember]
        public ConnectorMappingEntityType entity_type { get; set; }

        [DataMember]
        public List<string> list_items { get; set; }

        public ConnectorDefaultMapping()
        { 
        }

        /// <summary>
        /// Leaves list_items null.
        /// </summary>
        public ConnectorDefaultMapping(ConnectorMappingEntityType entity_type, string source_field, string destination_field, AttributeType attribute_type)
        {
            this.entity_type = entity_type;
            this.source_field = source_field;
            this.destination_field = destination_field;
            this.attribute_type = attribute_type;
        }

        /// <summary>
        /// Passing list items always makes this an Enum mapping, whatever type the caller might
        /// expect.
        /// </summary>
        public ConnectorDefaultMapping(ConnectorMappingEntityType entity_type, string source_field, string destination_field, List<string> list_items)
        {
            this.entity_type = entity_type;
            this.source_field = source_field;
            this.destination_field = destination_field;
            this.attribute_type = AttributeType.Enum;
            this.list_items = list_items;
        }
    }
}
