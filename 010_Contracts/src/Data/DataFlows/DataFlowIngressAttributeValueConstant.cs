/*
 * A fixed attribute value used by an ingress data flow, held both as ids and as an AttributeValue
 * object tied to a configuration.
 */
namespace Contracts.Data.DataFlows
{
    public class DataFlowIngressAttributeValueConstant
    {
        public EntityID Id { get; set; }

        public EntityID AttributeId { get; set; }

        public EntityID AttributeValueId { get; set; }

        public AttributeValue AttributeValue { get; set; }

        public EntityID DataFlowConfigId { get; set; }
    }
}
