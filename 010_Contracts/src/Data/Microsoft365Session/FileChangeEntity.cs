/*
 * Records a change to a file, holding the file's EntityID, its own EntityID and a change time, and
 * always reports its entity type as File. Flat numeric properties read and write single parts of
 * each EntityID. They return 0 when the EntityID is null, and each write builds a new EntityID
 * that keeps the other parts.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data.Microsoft365Session
{
    public class FileChangeEntity : BaseEFEntity, IImportTarget, ISynergyEntity
    {
        [DataMember]
        public EntityID FileID { get; set; }

        [DataMember]
        public long FileID_id 
        { 
            get 
            { 
                return FileID?.ID ?? 0;
            } 
            set 
            { 
                EntityID id = FileID ?? new EntityID();
                // If FileID is null, writing 5 first takes the server parts from a new EntityID(),
                // giving ID 5 with those parts.
                FileID = new EntityID(value, id.ServerID, id.ServerGUID); 
            } 
        }

        [DataMember]
        public int FileID_server_id 
        { 
            get 
            { 
                return FileID?.ServerID ?? 0;
            } 
            set 
            { 
                EntityID id = FileID ?? new EntityID();
                FileID = new EntityID(id.ID, value, id.ServerGUID); 
            } 
        }

        [DataMember]
        public EntityID id { get; set; }

        public DateTime ChangeTime { get; set; }

        public EntityType Type
        {
            get
            {
                return EntityType.File;
            }
        }

        /// <summary>
        /// Splits the entity's own id the same way, but unlike FileID_id it has no DataMember
        /// attribute.
        /// </summary>
        public long id_id
        {
            get
            {
                return id == null ? 0 : id.ID;
            }
            set
            {
                EntityID eid = id == null ? new EntityID() : id;
                id = new EntityID(value, eid.ServerID, eid.ServerGUID);
            }
        }

        public int id_serverid
        {
            get
            {
                return id == null ? 0 : id.ServerID;
            }
            set
            {
                EntityID eid = id == null ? new EntityID() : id;
                id = new EntityID(eid.ID, value, eid.ServerGUID);
            }
        }
    }
}
