/*
 * A serializable data contract linking a form definition to a project by their identifiers, with
 * the definition object attached.
 */
using System.Runtime.Serialization;

namespace Contracts.Data.WebForms
{
    [DataContract]
    public class FormDefinitionProject
    {
        [DataMember]
        public EntityID id { get; set; }
        [DataMember]
        public EntityID FormDefinitionID { get; set; }
        [DataMember]
        public EntityID ProjectID { get; set; }

        /// <summary>
        /// Set independently of FormDefinitionID; nothing here keeps the two consistent.
        /// </summary>
        [DataMember]
        public FormDefinition FormDefinition { get; set; }
    }

}
