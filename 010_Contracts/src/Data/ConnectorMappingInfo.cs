/*
 * Stored mapping from a connector source field to an attribute. The attribute id is held as three
 * flat properties, two of them nullable, and attributeid assembles them on read and splits them on
 * write. In JSON only the flat attribute properties are written, while attributeid and the id_
 * helpers are skipped, so the flat values carry the round trip.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Serializable]
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConnectorMappingInfo : BaseEFEntity, IImportTarget
    {
        [DataMember]
        public EntityID id { get; set; }   

        /// <summary>
        /// Ignored in JSON because id already carries this value.
        /// </summary>
        [JsonIgnore]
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

        [JsonIgnore]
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

        public ConnectorMappingInfo()
        {
        }

        public ConnectorMappingInfo(string source_field, EntityID attribute_id)
        {
            this.source_field = source_field;
            this.attributeid = attribute_id;
        }

        [DataMember]
        public string source_field { get; set; }

        [DataMember]
        [JsonIgnore]
        public EntityID attributeid 
        {
            // Returns an empty EntityID instead of null when either the id or the server id is
            // missing. A new object is built on each get, so changing its members does not change
            // this mapping.
            get 
            {
                if (!attributeid_id.HasValue || !attributeid_serverid.HasValue)
                    return new EntityID();
                return new EntityID(attributeid_id.Value, attributeid_serverid.Value, attributeid_serverguid);
            }

            set
            {
                // A null value sets both nullable parts to null and the guid to Guid.Empty, which
                // the getter then reads back as an empty EntityID.
                if (value != null)
                {
                    attributeid_id = value.ID;
                    attributeid_serverid = value.ServerID;
                    attributeid_serverguid = value.ServerGUID;
                }
                else
                {
                    attributeid_id = null;
                    attributeid_serverid = null;
                    attributeid_serverguid = Guid.Empty;
                }              
            } 
        }

        /// <summary>
        /// Marked JsonProperty so these flat values, not attributeid, are serialized and restored.
        /// </summary>
        [JsonProperty]
        public long? attributeid_id { get; set; }
        [JsonProperty]
        public int? attributeid_serverid { get; set; }
        [JsonProperty]
        public Guid attributeid_serverguid { get; set; }
    }
}
