/*
 * Is an entity that pairs a connector_id with a ConnectorMappingEntityType as an exclusion record.
 * The constructor sets connector_id to an empty EntityID, while id starts null.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Serializable]
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]

    public class ConnectorMappingExclusion : BaseEFEntity, IImportTarget
    {
        #region Data Contract Members

        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// The getters return 0 while id is null. The setters swap in a new EntityID that keeps the
        /// remaining parts.
        /// </summary>
        public long id_id
        {
            get { return id != null ? id.ID : 0; }
            set { var val = id ?? new EntityID(); id = new EntityID(value, val.ServerID, val.ServerGUID); }
        }
        public int id_serverid
        {
            get { return id != null ? id.ServerID : 0; }
            set { var val = id ?? new EntityID(); id = new EntityID(val.ID, value, val.ServerGUID); }
        }
        [DataMember]
        public ConnectorMappingEntityType mapping_entity_type { get; set; }
        [DataMember]
        public EntityID connector_id { get; set; }
        #endregion
        public ConnectorMappingExclusion()
        {
            connector_id = new EntityID();
        }
    }
}
