using System.Runtime.Serialization;
using System.Collections.Generic;

using Contracts.Data;
using Contracts.Data.WebForms;

namespace Contracts.Events.WebForms
{
    /// <summary>
    /// Creates or edits form definitions for a source project, folder or drop.
    /// </summary>
    [DataContract]
    public class SetFormDefinitionInfosEventData : EventData
    {
        /// <summary>
        /// Set to null if not used to create/edit a form webform.   However there
        /// must be some form of entity in this list.
        /// </summary>
        [DataMember]
        public List<FormDefinitionInfo> FormDefinitionInfos;

        /// <summary>
        /// The project, folder or drop to which the forms are associated to work
        /// out where to put the forms associated to the source entity/entities.
        /// </summary>
        [DataMember]
        public EntityID SourceEntityID;

        /// <summary>
        /// The type of entity the forms are associated to.
        /// </summary>
        [DataMember]
        public EntityType SourceEntityType;
    }
}
