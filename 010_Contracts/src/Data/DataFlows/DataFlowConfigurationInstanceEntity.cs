/*
 * Holds one data flow configuration instance: its folder, its configuration, nullable last run
 * start and end times, a frequency and an enabled byte. Its EntityID is exposed as separate ID and
 * server ID values.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows {
    public class DataFlowConfigurationInstanceEntity : BaseEFEntity, IImportTarget, ISynergyEntity {
        [DataMember]
        public EntityID FolderID { get; set; }
        [DataMember]
        public DateTime? LastRunStartTime { get; set; }
        [DataMember]
        public DateTime? LastRunEndTime { get; set; }
        [DataMember]
        public EntityID ConfigurationID { get; set; }
        [DataMember]
        public int Frequency { get; set; }
        [DataMember]
        public byte IsEnabled { get; set; }

        public EntityID id { get; set; }

        public EntityType Type => EntityType.DataFlowConfigurationInstance;
        /// <summary>
        /// A null id reads as 0. Each write replaces id with a new EntityID that copies the parts
        /// it does not change from the current one, or from a new EntityID if id is null.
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
