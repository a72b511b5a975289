/*
 * Attaches a list of form definitions to one entity, which is given by Id and EntityType and named
 * as a task or task type.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    [DataContract]
    public class AddFormDefinitionToTaskOrTaskTypeEventData : EventData
    {
        [DataMember]
        public EntityType Type { get; set; }

        [DataMember]
        public EntityID Id { get; set; }

        [DataMember]
        public List<FormDefinition> FormDefinitions { get; set; }
    }
}
