/*
 * Describes a queued event as a data contract that can nest child events through sub_events, which
 * forms a tree.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class QueuedEventData
    {
        [DataMember]
        public string description;

        [DataMember]
        public Guid guid;

        [DataMember]
        public string name;

        [DataMember]
        public DateTime queue_time_utc;

        [DataMember]
        public string queued_by;

        [DataMember]
        public bool running;

        [DataMember]
        public List<QueuedEventData> sub_events;

        /// <summary>
        /// Read-only alias for sub_events; it has no DataMember, so only the field is serialized.
        /// </summary>
        public List<QueuedEventData> SubEvents => sub_events;

        /// <summary>
        /// Set to -1 on construction, which is outside any list index.
        /// </summary>
        [DataMember]
        public int active_sub_event = -1;
    }
}
