/*
 * Describes one connected client session as a data contract, so each public field marked
 * DataMember is carried when the object is serialized. The class has no logic and keeps no rule
 * tying its fields together.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class ConnectedClient
    {
        [DataMember]
        public EntityID user_id;

        [DataMember]
        public string user_name;

        [DataMember]
        public string app_name;

        [DataMember]
        public string active_event;

        [DataMember]
        public bool inactive;

        /// <summary>
        /// Stays DateTime.MinValue unless set, and nothing here fixes its DateTimeKind.
        /// </summary>
        [DataMember]
        public DateTime connected_since;

        [DataMember]
        public string ip_address;

        [DataMember]
        public Guid session_id;

        [DataMember]
        public LicenseModule module;

        [DataMember]
        public string version;

        [DataMember]
        public LicensePool license_pool;
    }
}
