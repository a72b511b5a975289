/*
 * Links one internal attribute to one external attribute within a data flow configuration.
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataFlowAttributeMapping
    {
        /// <summary>
        /// Unlike the other members, this is a public field rather than a property.
        /// </summary>
        [DataMember]
        public EntityID Id;

        [DataMember]
        public EntityID SynergyAttributeId { get; set; }

        [DataMember]
        public ExternalAttribute ExternalAttribute { get; set; }

        [DataMember]
        public EntityID DataFlowConfigId { get; set; }

        public DataFlowAttributeMapping()
        {
        }

        /// <summary>
        /// Wraps the external name in a new ExternalAttribute with only Name set. Its Value and
        /// FullValueData stay null, and AttributeType keeps its default.
        /// </summary>
        public DataFlowAttributeMapping(EntityID mapping_id, EntityID attribute_id, string external_attribute_name, EntityID config_id)
        {
            Id = mapping_id;
            SynergyAttributeId = attribute_id;
            ExternalAttribute = new ExternalAttribute { Name = external_attribute_name };
            DataFlowConfigId = config_id;
        }
    }
}
