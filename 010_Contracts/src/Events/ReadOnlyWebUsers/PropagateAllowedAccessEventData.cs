/*
 * Carries a sequence of read-only web user access entries to propagate.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.ReadOnlyWebUsers
{
    [DataContract]
    public class PropagateAllowedAccessEventData : EventData
    {
        [DataMember]
        public IEnumerable<ReadOnlyWebUserAccessEntityInfo> access_info;
    }
}
