/// <summary>
/// Builds container nodes from elements: each node's items take a horizontal or vertical
/// orientation from the build context's flag, BuildContainer hands the finished node to AddNode,
/// and Complete does no final work.
/// </summary>
internal sealed class ContainerBuilder : ContainerBuilderBase<IBuildContext, ContainerNode, IBuildTarget> {
    public ContainerBuilder() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ItemCollection CreateItemCollection() {
        ItemCollection items = new ItemCollection();
        items.Apply(GetContext().IsHorizontal() ? Orientation.Horizontal : Orientation.Vertical);
        return items;
    }
    public override void BuildContainer(IElement element, IBuildTarget target) {
        ContainerNode node = new ContainerNode(GetContext());
        node.Items().Apply(GetContext().IsHorizontal() ? Orientation.Horizontal : Orientation.Vertical);
        // The element's offset fills both of the first two Bounds values, and the last two are
        // zero.
        node.Items().Apply(new Bounds(element.GetOffset(), element.GetOffset(), 0d, 0d));
        AddNode(node);
    }
    public override void Complete() {
    }
}
