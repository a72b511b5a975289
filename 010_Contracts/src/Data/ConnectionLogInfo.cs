/*
 * Is one connection log record: the user, event type, client app, IP, time, session, license type
 * and pool, version and client GMT offset. The id_id and id_serverid properties expose the parts
 * of id as plain numbers, and each write replaces id with a new EntityID. The parameterless
 * constructor gives an empty user_id, and the full constructor copies its arguments as they are.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class ConnectionLogInfo : BaseEFEntity, IImportTarget
    {
        [DataMember]
        public EntityID id { get; set; }
        /// <summary>
        /// Setting id_id and then id_serverid builds id in two steps. Each step creates a fresh
        /// EntityID and carries over the parts it does not set.
        /// </summary>
        public long id_id
        {
            get => id != null ? id.ID : 0;
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(value, val.ServerID, val.ServerGUID);
            }
        }
        public int id_serverid
        {
            get => id != null ? id.ServerID : 0;
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(val.ID, value, val.ServerGUID);
            }
        }
        [DataMember]
        public int license_type { get; set; }
        [DataMember]
        public EntityID user_id { get; set; }
        [DataMember]
        public ConnectionEventType connection_event_type { get; set; }
        [DataMember]
        public string client_app { get; set; }
        [DataMember]
        public string ip { get; set; }
        [DataMember]
        public DateTime timestamp { get; set; }
        [DataMember]
        public Guid session_id { get; set; }
        [DataMember]
        public string version { get; set; }
        [DataMember]
        public long? license_pool_id { get; set; }
        [DataMember]
        public double client_gmt_offset_in_minutes { get; set; }
        public ConnectionLogInfo() => user_id = new EntityID();

        public ConnectionLogInfo(EntityID user_id, ConnectionEventType connection_event_type, string client_app, string ip, DateTime timestamp, Guid session_id, int license_type, string version, LicensePool license_pool, double client_gmt_offset_in_minutes)
        {
            // The user_id is stored as given, so a null argument leaves it null, unlike with the
            // parameterless constructor.
            this.user_id = user_id;
            this.connection_event_type = connection_event_type;
            this.client_app = client_app;
            this.ip = ip;
            this.timestamp = timestamp;
            this.session_id = session_id;
            this.license_type = license_type;
            this.version = version;
            // Keeps only the pool's Id. A null pool leaves license_pool_id null instead of
            // throwing.
            license_pool_id = license_pool?.Id;
            this.client_gmt_offset_in_minutes = client_gmt_offset_in_minutes;
        }
    }
}
