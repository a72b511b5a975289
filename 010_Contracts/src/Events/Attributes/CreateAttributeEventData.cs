/*
 * Carries one AttributeInfo plus two flags: whether it is a custom attribute and whether it is a
 * CAD layout attribute.
 */
using System.Runtime.Serialization;

using Contracts.Data;

namespace Contracts.Events.Attributes
{
    [DataContract]
    public class CreateAttributeEventData : EventData
    {
        [DataMember]
        public AttributeInfo attribute_info;

        [DataMember]
        public bool custom_attribute;

        [DataMember]
        public bool is_cad_layout_attribute;

    }
}
