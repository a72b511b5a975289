/*
 * Moves a TD project to a target id, with a flag for whether that target is a project.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class MoveTDProjectEventData : EventData
    {
        [DataMember]
        public EntityID td_project_id;
        [DataMember]
        public EntityID target_id;
        [DataMember]
        public bool target_is_project;
    }

}
