/*
 * Changes one TD project's attributes, with a list of attributes to set and a set of attribute ids
 * to delete.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class UpdateTDProjectAttributeEventData : EventData
    {
        [DataMember]
        public List<AttributeInfo> attributes_to_set;

        [DataMember]
        public HashSet<EntityID> attributes_to_delete;

        [DataMember]
        public EntityID td_project_id;
    }

}
