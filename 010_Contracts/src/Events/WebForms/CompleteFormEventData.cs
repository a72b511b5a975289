using Contracts.Data;
using Contracts.Data.WebForms;
using System.Runtime.Serialization;

namespace Contracts.Events.WebForms
{
    /// <summary>
    /// Completes a form fill. Repeated requests in one session work on the same form.
    /// </summary>
    [DataContract]
    public class CompleteFormEventData : EventData
    {
        [DataMember]
        public FormFill FormFill;

        /// <summary>
        /// Says what to do with FormFill.
        /// </summary>
        [DataMember]
        public FormFillAction FormFillAction;

        /// <summary>
        /// The expected EntityID for which the URL comes from.
        /// </summary>
        [DataMember]
        public EntityID JobId;

        /// <summary>
        /// The Task type or Task on the Project for which the form is getting filled at.
        /// </summary>
        [DataMember]
        public EntityID CaptureId;

        /// <summary>
        /// The clicked entity that the QR code / weblink relates to.
        /// </summary>
        [DataMember]
        public EntityID WorkflowTargetId;

        /// <summary>
        /// Nullable, so null marks a target with no type given.
        /// </summary>
        [DataMember]
        public EntityType? WorkflowTargetType;

        /// <summary>
        /// Each attempt to get the form will generate a guid.   Once the form has been successfully delivered
        /// then the user will be provided a blank form fill with the same SessionID.   From then on all work
        /// made by the user will be saved against the same form.
        /// This helps prevent duplicate downloads against concurrent user form fills.
        /// </summary>
        [DataMember]
        public string SessionID = string.Empty;
    }
}
