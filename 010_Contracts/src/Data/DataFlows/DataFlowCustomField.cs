/*
 * Describes one named setting of a data flow task. It holds display text, a value typed as object,
 * that value's kind and whether the value is to be stored encrypted.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowCustomField
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Held as object; ValueType records which kind of value it carries.
        /// </summary>
        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public DataFlowCustomFieldValueType ValueType { get; set; }

        [DataMember]
        public bool ShouldEncryptValue { get; set; }
    }
}
