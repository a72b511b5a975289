/*
 * Is an entity that binds a connector mapping entity type to a fixed attribute and attribute
 * value, both identified by EntityIDs. The AttributeInfo itself is also carried as a serialized
 * field. The constructor gives attribute_id and attribute_value_id empty EntityIDs, while id stays
 * null until it is set directly or through id_id and id_serverid.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Serializable]
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]

    public class ConnectorConstantInfo : BaseEFEntity, IImportTarget
    {
        /// <summary>
        /// The getters report 0 while id is null. The setters always build a new EntityID rather
        /// than editing the current one.
        /// </summary>
        public long id_id
        {
            get { return id != null ? id.ID : 0; }
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(value, val.ServerID, val.ServerGUID);
            }
        }
        public int id_serverid
        {
            get { return id != null ? id.ServerID : 0; }
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(val.ID, value, val.ServerGUID);
            }
        }

        #region Data Contract Members
        [DataMember]
        public EntityID id { get; set; }
        [DataMember]
        public ConnectorMappingEntityType entity_type { get; set; }

        #endregion
        [DataMember]
        public EntityID attribute_id { get; set; }
        [DataMember]
        public EntityID attribute_value_id { get; set; }
        [DataMember]
        public AttributeInfo attribute;

        public ConnectorConstantInfo()
        {
            attribute_id = new EntityID();
            attribute_value_id = new EntityID();
        }
    }
}
