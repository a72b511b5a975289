/*
 * Payload locking a file for a holder ID with a free-text reason. The holder type is nullable, so
 * it can be left unset.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class LockFileEventData : EventData
    {
        [DataMember] public EntityID file_id { get; set; }

        [DataMember] public EntityID lock_for_id { get; set; }

        [DataMember] public EntityType? lock_for_type { get; set; }

        [DataMember] public string reason;
    }
}
