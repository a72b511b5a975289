/*
 * Describes client upgrade files and the event that sets them. Each ClientUpgradeFile holds an
 * upload ID, a URI, a file ID, an upgrade mode and an optional flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.Admin
{
    [DataContract]
    public class ClientUpgradeFile
    {
        [DataMember]
        public long upload_id;
        [DataMember]
        public string uri;
        [DataMember]
        public EntityID file_id;
        [DataMember]
        public UpgradeMode mode;
        [DataMember]
        public bool optional;
    }

    [DataContract]
    public class SetClientUpgradeEventData : EventData
    {
        /// <summary>
        /// The map is keyed by Product, so each product holds at most one upgrade file; Add on an
        /// existing key throws, while the indexer replaces the entry.
        /// </summary>
        [DataMember]
        public Dictionary<Product, ClientUpgradeFile>	file_info = new Dictionary<Product, ClientUpgradeFile>();
    }
}
