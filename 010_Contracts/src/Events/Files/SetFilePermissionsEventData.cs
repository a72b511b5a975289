/*
 * Payload changing a file's access. It holds permissions to add or change, the IDs whose access is
 * removed, and a target type that defaults to User in code.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.Files
{
    [DataContract]
    public class SetFilePermissionsEventData : EventData
    {
        [DataMember]
        public EntityID file_id;

        [DataMember]
        public List<EntityPermission> changed_access;

        [DataMember]
        public HashSet<EntityID> deleted_access;

        [DataMember]
        public EntityType target_type = EntityType.User;
    }
}
