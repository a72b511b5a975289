/*
 * One condition in an attribute match: an operation applied to a comparison value, joined by AND
 * unless is_and is cleared.
 */
using System.Runtime.Serialization; 

namespace Contracts.Data
{
    [DataContract]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeOperationInfo
    {
        [DataMember]
        public AttributeMatchOperation operation;

        [DataMember]
        public AttributeValue value;

        [DataMember]
        public bool is_and = true;
    }
}
