/*
 * One log entry from a data flow, with an id and an instance id plus context, message, level, time
 * and extra details. id_id and id_serverid expose parts of id as plain numbers, and each rebuilds
 * the EntityID when set. Equality and hashing both go through ToString, so the two always agree.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowLogItem : BaseEFEntity, IImportTarget
    {
        public DataFlowLogItem()
        {
            instance_id = new EntityID();
        }

        [DataMember]
        public virtual EntityID instance_id { get; set; }

        [DataMember]
        public EntityID id { get; set; }

        [DataMember]
        public string Context { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public LogLevel LogLevel { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public string ExtraDetails { get; set; }

        /// <summary>
        /// Reads 0 for a null id. Setting it keeps the current ServerID and ServerGUID, starting
        /// from a new EntityID when id is null; id_serverid below works the same way for the server
        /// part.
        /// </summary>
        public long id_id
        {
            get => id == null ? 0 : id.ID;
            set
            {
                var eid = id ?? new EntityID();
                id = new EntityID(value, eid.ServerID, eid.ServerGUID);
            }
        }

        public int id_serverid
        {
            get => id == null ? 0 : id.ServerID;
            set
            {
                var eid = id ?? new EntityID();
                id = new EntityID(eid.ID, value, eid.ServerGUID);
            }
        }

        public override string ToString()
        {
            return $"{instance_id} {Context} {Timestamp} {LogLevel} {Message} {ExtraDetails}";
        }

        /// <summary>
        /// The text leaves out id, and Timestamp uses DateTime's default format, which has no
        /// fractions of a second. So two entries that differ only in id, or only in milliseconds,
        /// compare equal and hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DataFlowLogItem rhs))
                return false;
            return ToString().Equals(rhs.ToString());
        }
    }
}
