/*
 * Plain data holder that ties an attribute and one attribute value, stored as ID and object, to a
 * data flow configuration.
 */
namespace Contracts.Data.DataFlows;

public class DataFlowAttributeValueConstant
{
    public EntityID Id { get; set; }

    public EntityID AttributeId { get; set; }

    public EntityID AttributeValueId { get; set; }

    public AttributeValue AttributeValue { get; set; }

    public EntityID DataFlowConfigId { get; set; }
}
