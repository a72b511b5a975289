using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    /// <summary>
    /// Gets info for the given share IDs.
    /// </summary>
    [DataContract]
    public class GetSharingElementInfoEventData : EventData
    {
        [DataMember]
        public List<EntityID> share_ids;

        /// <summary>
        /// The optimised mode does not include sharing targets.
        /// </summary>
        [DataMember]
        public bool use_optimised;

    }

}
