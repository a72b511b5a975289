/*
 * Connector log entry keyed by a composite EntityID, carrying the connector id, context,
 * timestamp, level, message and extra detail. Equality and hashing both go through ToString, so
 * two entries are equal when their formatted text matches, whatever their ids.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using System.Linq;

namespace Contracts.Data
{
    /// <summary>
    /// class for getting log information from synergy connectors
    /// </summary>
    [Serializable]
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ConnectorLog : BaseEFEntity, IImportTarget
    {
        /// <summary>
        /// connector_id starts as an empty EntityID rather than null, while id stays null.
        /// </summary>
        public ConnectorLog()
        {
            connector_id = new EntityID();
        }

        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// A null id reads as 0. The setter creates an EntityID first so the existing ServerID and
        /// ServerGUID carry over.
        /// </summary>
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

        [DataMember]
        public virtual EntityID connector_id { get; set; }

        [DataMember]
        public string context { get; set; }

        [DataMember]
        public DateTime timestamp { get; set; }

        [DataMember]
        public LogLevel message_level { get; set; }

        [DataMember]
        public string message { get; set; }

        [DataMember]
        public string extra_detail { get; set; }

        /// <summary>
        /// Joins the members with spaces, leaving out id; null members format as empty text. The
        /// timestamp uses the current culture's format, so the string, and with it equality, can
        /// depend on culture settings.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4} {5}", connector_id, context, timestamp, message_level, message, extra_detail);
        }

        /// <summary>
        /// Hashes the same string that Equals compares, which keeps hash codes consistent with
        /// equality.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Null and any object that is not a ConnectorLog compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var log = obj as ConnectorLog;
            if (log == null)
                return false;

            return ToString().Equals(log.ToString());
        }
    }
}
