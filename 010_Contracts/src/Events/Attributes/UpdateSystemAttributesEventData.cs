using System.Collections.Generic;
using System.Runtime.Serialization;

using Contracts.Data;


namespace Contracts.Events.Attributes
{
    /// <summary>
    /// Works on system attributes only. Setting and deleting are separate lists, so one event can
    /// do both.
    /// </summary>
    [DataContract]
    public class UpdateSystemAttributesEventData : EventData
    {
        /// <summary>
        /// Chooses the object whose system attributes change.
        /// </summary>
        [DataMember]
        public SystemAttributesTarget target;

        /// <summary>
        /// Updates/adds the given system attributes to the object.
        /// Ignores other attributes.
        /// </summary>
        [DataMember]
        public List<AttributeInfo> set_attributes;

        /// <summary>
        /// Deletes the given attributes
        /// </summary>
        [DataMember]
        public List<EntityID> del_attributes;
    }
}
