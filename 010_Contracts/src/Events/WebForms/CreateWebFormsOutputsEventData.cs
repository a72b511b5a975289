using Contracts.Data;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    /// <summary>
    /// Builds web form outputs for one form fill on a project.
    /// </summary>
    [DataContract]
    public class CreateWebFormsOutputsEventData : EventData
    {
        [DataMember]
        public EntityID JobId;

        [DataMember]
        public EntityID FormFillId;

        /// <summary>
        /// The clicked entity that the QR code / weblink relates to.
        /// </summary>
        [DataMember]
        public EntityID WorkflowTargetId;

        /// <summary>
        /// Nullable: null means no target type was sent.
        /// </summary>
        [DataMember]
        public EntityType? WorkflowTargetType;
    }
}
