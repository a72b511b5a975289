/*
 * Requests a TD project preview at a version, which stays -1 unless the sender sets one.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class GetTDProjectPreviewEventData : EventData
    {
        [DataMember]
        public EntityID td_project_id;
        [DataMember]
        public int version = -1;
    }

}
