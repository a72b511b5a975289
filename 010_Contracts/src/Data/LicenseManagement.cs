using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Contracts.Data
{
    [DataContract]
    public class LicenseInfo
    {
        [DataMember]
        public DateTime expiry_date;

        [DataMember]
        public int max_users;

        [DataMember]
        public int user_count;

        [DataMember]
        public int dm_user_count;

        [DataMember]
        public List<LicenseModuleInfo> modules;

        [DataMember]
        public ConcurrencyCounts concurrency_counts;
    }

    [DataContract]
    public class LicenseModuleInfo
    {
        /// <summary>
        /// Nullable, so a module the client does not recognise can still deserialise with an empty
        /// value.
        /// </summary>
        [DataMember]
        public Nullable<LicenseModule> module;

        [DataMember]
        public Guid guid;

        [DataMember]
        public string name;

        [DataMember]
        public string description;

        /// <summary>
        /// The overflow slots are counted separately from the regular maximum.
        /// </summary>
        [DataMember]
        public int max_num_slots;

        [DataMember]
        public int max_num_overflow_slots;

        [DataMember]
        public int used_slots;

        [DataMember]
        public int collab_inactive;

        [DataMember]
        public bool is_user_quota;

        [DataMember]
        public bool on;
    }

    /// <summary>
    /// THis is used to indicate that the fields in the module are only licenses, they aren't synergy "modules,"
    /// meaning that this field should be fed into the license manager to see if it's on or off, instead of granted automatically
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LicenseID : Attribute
    {
        public LicenseID(string guid)
        {
            // Guid.Parse throws on a malformed string, so a bad attribute argument fails when the
            // attribute is read through reflection.
            Guid = Guid.Parse(guid);
        }

        public LicenseID()
        {
        }

        public Guid Guid { get; set; }
    }
}
