/*
 * Carries one TDProjectTemplate object to save.
 */
using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.TDProjects
{
    [DataContract]
    public class SaveTDProjectTemplateEventData : EventData
    {
        [DataMember]
        public TDProjectTemplate template;
    }

}
