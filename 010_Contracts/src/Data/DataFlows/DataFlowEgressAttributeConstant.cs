/*
 * A fixed external attribute used by an egress data flow, with flat accessors over its nested
 * ExternalAttribute.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowEgressAttributeConstant
    {
        [DataMember]
        public EntityID Id { get; set; }

        [DataMember]
        public ExternalAttribute ExternalAttribute { get; set; }

        [DataMember]
        public EntityID DataFlowConfigId { get; set; }

        /// <summary>
        /// Reading returns null when ExternalAttribute is null. Writing creates one first, even for
        /// a null value, so any set leaves ExternalAttribute non-null.
        /// </summary>
        public string ExternalAttributeName
        {
            get => ExternalAttribute?.Name;
            set
            {
                if (ExternalAttribute is null)
                    ExternalAttribute = new ExternalAttribute();
                ExternalAttribute.Name = value;
            }
        }

        /// <summary>
        /// Uses the same lazy creation as ExternalAttributeName. Neither wrapper is a DataMember,
        /// so only ExternalAttribute itself is serialized.
        /// </summary>
        public string AttributeValueString
        {
            get => ExternalAttribute?.Value;
            set
            {
                if (ExternalAttribute is null)
                    ExternalAttribute = new ExternalAttribute();
                ExternalAttribute.Value = value;
            }
        }
    }
}
