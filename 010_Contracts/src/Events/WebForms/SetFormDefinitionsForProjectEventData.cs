/*
 * Applies an Action to a list of form definitions on the one project identified by JobId.
 */
using Contracts.Data;
using Contracts.Data.WebForms;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    [DataContract]
    public class SetFormDefinitionsForProjectEventData : EventData
    {
        [DataMember]
        public EntityID JobId;

        [DataMember]
        public List<FormDefinition> FormDefinitions;

        [DataMember]
        public Action Action;
    }
}
