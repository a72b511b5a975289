/// <summary>
/// Builds a slide layout part for the current slide entity, choosing the object-with-text layout
/// when the entity asks for an object layout and the text layout otherwise, then attaches the new
/// layout node as a child part.
/// </summary>
internal sealed class FlagNodeBuilder : OfficeUpdater<Slide, SlideLayoutNode, XmlExt> {
    public FlagNodeBuilder() : base() {
    }

    public override SlideLayoutData CreateDescriptor() {
        var newData = new SlideLayoutData();
        newData.Set(GetEntity().ShouldUseObjectLayout() ? SlideLayoutType.ObjectTx : SlideLayoutType.Text);
        return newData;
    }

    public override void PopulateNode(NodeContent data, XmlExt context) {
        var slideLayoutNode = new SlideLayoutNode(GetEntity());
        slideLayoutNode.GetData().Set(GetEntity().ShouldUseObjectLayout() ? SlideLayoutType.ObjectTx : SlideLayoutType.Text);
        // Uses the incoming content's identifier for both identifier slots, with no content kind
        // on either side.
        slideLayoutNode.GetData().Set((NodeContent)new GroupContent(data.GetIdentifier(), data.GetIdentifier(), ContentKind.None, ContentKind.None));

        AddChildPart(slideLayoutNode);
    }

    public override void Finish() {
        // do nothing.
    }
}
