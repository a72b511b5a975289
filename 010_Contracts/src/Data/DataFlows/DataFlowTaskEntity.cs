/*
 * Holds a data flow task's name and its EntityID, which is split into separate ID and server ID
 * values.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows {
    public class DataFlowTaskEntity : BaseEFEntity, IImportTarget, ISynergyEntity {
        [DataMember]
        public string Name { get; set; }

        public EntityID id { get; set; }

        public EntityType Type => EntityType.DataFlowConfiguration;
        /// <summary>
        /// A null id reads as 0. A write rebuilds id with the new ID, keeping the server ID and
        /// GUID from the current or a new EntityID.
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
