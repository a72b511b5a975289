using System.Runtime.Serialization;

using Contracts.Data;


namespace Contracts.Events.Attributes
{
    [DataContract]
    public class UpdateAttributesEventData : EventData
    {
        /// <summary>
        /// Says which kind of entity target_id points at, so the two must agree.
        /// </summary>
        [DataMember]
        public AttributeTarget target;

        [DataMember]
        public EntityID target_id;

        /// <summary>
        /// Holds the attribute values to write on that target.
        /// </summary>
        [DataMember]
        public AttributeValueCollection attributes;

        /// This will only populate if WorkflowCaptureData options include Comments, Attach_Files, or ImageData
        [DataMember]
        public WorkflowNonAttributeCaptureData capture_data;

        /// <summary>
        /// Defaults to false, so the owner is told only when the sender asks for it.
        /// </summary>
        [DataMember]
        public bool notify_owner;
    }
}
