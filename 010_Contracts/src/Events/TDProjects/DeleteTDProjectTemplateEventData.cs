using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    /// <summary>
    /// Deletes a template. The flag also deletes the TD project assigned to it.
    /// </summary>
    [DataContract]
    public class DeleteTDProjectTemplateEventData : EventData
    {
        [DataMember]
        public EntityID template_id;

        // delete TD Project assigned to the template
        [DataMember]
        public bool delete_project;
    }

}
