/*
 * Changes one TD project's permissions, with a list of permissions to set and a set of permission
 * ids to delete.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class SetTDProjectEntityPermissionEventData : EventData
    {
        [DataMember]
        public List<EntityPermission> set_permission;

        [DataMember]
        public HashSet<EntityID> deleted_permission;

        [DataMember]
        public EntityID td_project_id;
    }

}
