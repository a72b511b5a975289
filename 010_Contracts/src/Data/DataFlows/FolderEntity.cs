/*
 * Holds a folder record with its parent project, optional parent folder, name and type. Its own ID
 * and each parent reference are split into separate ID and server ID values. The own and project
 * pairs never produce null and read 0 when unset. The parent folder pair is nullable, and a null
 * in either value removes the whole reference.
 */
using Contracts.Abstract;

using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows {
    public class FolderEntity : BaseEFEntity, IImportTarget, ISynergyEntity {
        [DataMember]
        public EntityID ParentProjectID { get; set; }
        [DataMember]
        public EntityID ParentFolderID { get; set; }
        [DataMember]
        public string FolderName { get; set; }

        public EntityID id { get; set; }

        public int FolderType { get; set; }

        public EntityType Type => EntityType.Folder;

        /// <summary>
        /// A null id reads as 0. Each write builds a new EntityID, keeping the other parts from the
        /// current one or from a new EntityID.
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

        /// <summary>
        /// Works like id_id but on ParentProjectID, so a missing project reads as 0 rather than
        /// null.
        /// </summary>
        public long ParentProjectID_id {
            get {
                return ParentProjectID is null ? 0 : ParentProjectID.ID;
            }
            set {
                var id = this.ParentProjectID ?? new EntityID();
                this.ParentProjectID = new EntityID(value, id.ServerID, id.ServerGUID);
            }
        }

        public int ParentProjectID_serverid {
            get {
                return ParentProjectID is null ? 0 : ParentProjectID.ServerID;
            }
            set {
                var id = this.ParentProjectID ?? new EntityID();
                this.ParentProjectID = new EntityID(id.ID, value, id.ServerGUID);
            }
        }

        /// <summary>
        /// A NULL column clears the whole parent folder reference. The getter likewise reports null
        /// when there is no parent folder.
        /// </summary>
        public long? ParentFolderID_id {
            get {
                return ParentFolderID is null ? null : ParentFolderID.ID;
            }
            set {
                if(!value.HasValue) {
                    this.ParentFolderID = null;
                } else {
                    var id = this.ParentFolderID ?? new EntityID();
                    this.ParentFolderID = new EntityID(value.Value, id.ServerID, id.ServerGUID);
                }
            }
        }

        /// <summary>
        /// The order of writes matters. Setting ParentFolderID_id to 7 and then this to null leaves
        /// no parent folder. Setting this to null first and then ParentFolderID_id to 7 gives a
        /// parent with ID 7 and the server ID of a new EntityID.
        /// </summary>
        public int? ParentFolderID_serverid {
            get {
                return ParentFolderID is null ? null : ParentFolderID.ServerID;
            }
            set {
                if(!value.HasValue) {
                    this.ParentFolderID = null;
                } else {
                    var id = this.ParentFolderID ?? new EntityID();
                    this.ParentFolderID = new EntityID(id.ID, value.Value, id.ServerGUID);
                }
            }
        }
    }
}
