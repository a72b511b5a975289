/*
 * Names the TD project to delete by its id.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class DeleteTDProjectEventData : EventData
    {
        [DataMember]
        public EntityID td_project_id;
    }

}
