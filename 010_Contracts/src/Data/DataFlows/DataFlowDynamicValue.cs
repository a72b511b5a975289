/*
 * A name and value pair, both strings.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowDynamicValue
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Shows only Name, so lists and debug views display the name and never the value.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
