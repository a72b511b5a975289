/*
 * Carries one attribute value together with the attribute's id and the id and entity type of its
 * source, all as serialized data members.
 */
using Contracts.Data;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Data
{
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SourcedAttributeValue
    {
        [DataMember]
        public EntityID AttributeID { get; set; }
        [DataMember]
        public EntityID SourceID { get; set; }
        [DataMember]
        public EntityType SourceEntityType { get; set; }
        [DataMember]
        public AttributeValue Value { get; set; }
    }
}
