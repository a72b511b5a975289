using Contracts.Data;
using Contracts.Data.WebForms;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    /// <summary>
    /// Asks for a QR code that resolves to one form definition, which may be bound to an entity.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class CreateFormQRCodeEventData : EventData
    {
        /// <summary>
        /// The definition of the form the QR code shall resolve to.
        /// </summary>
        [DataMember]
        public FormDefinition FormDefinition { get; set; }

        /// <summary>
        /// The type of this entity when not a QR code will have a value of Unknown.
        /// </summary>
        [DataMember]
        public EntityType EntityType { get; set; }

        /// <summary>
        /// If the entity type is not Unknown then this may be populated if the Form definition is
        /// constrained to a project, folder or drop.
        /// </summary>
        [DataMember]
        public EntityID EntityID { get; set; }
    }
}
