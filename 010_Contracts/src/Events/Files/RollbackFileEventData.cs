/*
 * Payload rolling a file back to a version number, with a mode that governs its attributes.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class RollbackFileEventData : EventData
    {
        [DataMember] public EntityID file_id;

        [DataMember] public int rollback_version;

        [DataMember] public RollbackAttributesMode rollback_attributes_mode;

    }
}
