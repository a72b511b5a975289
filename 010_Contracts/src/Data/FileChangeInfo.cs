/*
 * Record of one change to a file: version, change type, description, contact, times, size,
 * attribute values and store id.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class FileChangeInfo
    {
        [DataMember]
        public EntityID file_change_id;

        [DataMember]
        public int version = 1;

        [DataMember]
        public EntityID file_id;

        [DataMember]
        public FileChangeType file_change_type = FileChangeType.Add;

        [DataMember]
        public string description = "";

        [DataMember]
        public EntityID contact_id;

        /// <summary>
        /// Defaults to the UTC time at which the object is constructed.
        /// </summary>
        [DataMember]
        public DateTime change_time = DateTime.UtcNow;

        /// <summary>
        /// DateTime.MinValue marks a modified time that was never set.
        /// </summary>
        [DataMember]
        public DateTime modified_time = DateTime.MinValue;

        /// <summary>
        /// Falls back to change_time when modified_time is unset. For example, MinValue with a
        /// change_time of 10:00 returns 10:00.
        /// </summary>
        public DateTime ModifiedTime
        {
            get { return this.modified_time == DateTime.MinValue ? change_time : this.modified_time; }
        }

        [DataMember]
        public long file_size;

        [DataMember]
        public AttributeValueCollection change_attribs;

        [DataMember]
        public AttributeValueCollection file_attribs;

        [DataMember]
        public long file_store_id;
    }
}
