/// <summary>
/// Builds content by choosing NodeKind.Primary or Secondary from ysq().hoj(); BuildChildren gives a
/// new container that kind plus bounds whose first two values both come from the node and last two
/// are zero, then passes it to yst.
/// </summary>
internal sealed class NodeBuilder : NodeBuilderBase<NodeKey, NodeContainer, BuildContext>
{
    public override NodeList CreateContent()
    {
        NodeList list = new NodeList();
        list.ixt(ysq().hoj() ? NodeKind.Primary : NodeKind.Secondary);
        return list;
    }

    public override void BuildChildren(INode node, BuildContext context)
    {
        NodeContainer container = new NodeContainer(ysq());
        container.kyz().ixt(ysq().hoj() ? NodeKind.Primary : NodeKind.Secondary);
        container.kyz().ixt(new NodeBounds(node.__n76ee45c3add8714f04e0b16f(), node.__n76ee45c3add8714f04e0b16f(), 0d, 0d));
        yst(container);
    }

    public override void Cleanup()
    {
    }
}
