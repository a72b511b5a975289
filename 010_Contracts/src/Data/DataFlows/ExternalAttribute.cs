/*
 * An attribute as seen outside the system: a name, a string value, an attribute type and the full
 * AttributeValue data.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class ExternalAttribute
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public AttributeType AttributeType { get; set; }

        [DataMember]
        public AttributeValue FullValueData  { get; set; }
    }
}
