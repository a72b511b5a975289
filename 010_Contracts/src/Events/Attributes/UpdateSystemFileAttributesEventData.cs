using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Contracts.Data;


namespace Contracts.Events.Attributes
{
    /// <summary>
    /// Like the system attribute update, but each attribute carries a list of string values.
    /// </summary>
    [DataContract]
    public class UpdateSystemFileAttributesEventData : EventData
    {
        /// <summary>
        /// Updates/adds the given system attributes to the object.
        /// Ignores other attributes.
        /// </summary>
        [DataMember]
        public Dictionary<AttributeInfo,List<String>> set_attributes;

        /// <summary>
        /// Deletes the given attributes
        /// </summary>
        [DataMember]
        public List<EntityID> del_attributes;
    }
}
