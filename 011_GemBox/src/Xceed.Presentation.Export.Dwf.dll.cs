/// <summary>
/// Builds layout groups: the root collection and each element's group both start with a Reversed or
/// Forward marker taken from the context, and each element's group also gets a connector, then is
/// registered through AddGroup.
/// </summary>
internal sealed class LayoutBuilder : NodeBuilderBase<LayoutContext, NodeGroup, BuildState>
{
    public LayoutBuilder()
    {
    }

    public override ItemCollection CreateRoot()
    {
        ItemCollection items = new ItemCollection();
        items.Add(Context().IsReversed() ? ItemKind.Reversed : ItemKind.Forward);
        return items;
    }

    public override void Populate(Element element, BuildState state)
    {
        NodeGroup group = new NodeGroup(Context());
        group.Items().Add(Context().IsReversed() ? ItemKind.Reversed : ItemKind.Forward);
        // Both ends of the connector come from the element's anchor, and both numeric arguments
        // are zero.
        group.Items().Add(new Connector(element.GetAnchor(), element.GetAnchor(), 0d, 0d));
        AddGroup(group);
    }

    public override void Cleanup()
    {
    }
}
