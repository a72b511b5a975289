/// <summary>
/// Builds root layout content in primary or secondary mode, as the layout owner's UsesPrimaryMode
/// decides.
/// </summary>
internal sealed class RootLayoutBuilder : LayoutBuilderBase<LayoutModel, SceneLayer, BuildContext> {
    public RootLayoutBuilder() {
    }

    public override NodeList CreateRootGroup() {
        NodeList nodes = new NodeList();
        // Same mode test as PopulateLayout, so group and layers agree.
        nodes.Add(GetLayoutOwner().UsesPrimaryMode() ? LayoutMode.Primary : LayoutMode.Secondary);

        return nodes;
    }

    public override void PopulateLayout(LayoutElement element, BuildContext context) {
        SceneLayer layer = new SceneLayer(GetLayoutOwner());
        layer.GetChildren().Add(GetLayoutOwner().UsesPrimaryMode() ? LayoutMode.Primary : LayoutMode.Secondary);

		// Element position fills both leading Offset arguments; the rest are zero.
		layer.GetChildren().Add(new Offset
		(element.GetPosition(), element.GetPosition(), 0d, 0d));
        AddLayer(layer);
    }

    public override void Release() {
        // Empty.
    }
}
