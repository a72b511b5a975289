/*
 * Holds a data flow configuration record and splits its EntityID into separate ID and server ID
 * values for storage.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows {
    public class DataFlowConfigurationEntity : BaseEFEntity, IImportTarget, ISynergyEntity {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public short Direction { get; set; }
        [DataMember]
        public EntityID TaskID { get; set; }
        [DataMember]
        public string ExternalPath { get; set; }

        public EntityID id { get; set; }

        public EntityType Type => EntityType.DataFlowConfiguration;

        /// <summary>
        /// A null id reads as 0. The setter builds a new EntityID that keeps the current server ID
        /// and GUID, or the defaults of a new EntityID when id is null. Setting id_id and then
        /// id_serverid therefore merges into one EntityID.
        /// </summary>
        public long id_id {
            get {
                return id is null ? 0 : id.ID;
            }
            set {
                var id = this.id ?? new EntityID();
                this.id = new EntityID(value, id.ServerID, id.ServerGUID);
            }
        }

        public int id_serverid {
            get {
                return id is null ? 0 : id.ServerID;
            }
            set {
                var id = this.id ?? new EntityID();
                this.id = new EntityID(id.ID, value, id.ServerGUID);
            }
        }
    }
}
