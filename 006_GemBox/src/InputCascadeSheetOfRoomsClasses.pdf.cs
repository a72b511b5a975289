/// <summary>
/// Builds layout content for its owner. CreateChildren returns a list holding only the orientation
/// picked by GetOwner().IsHorizontal(). BuildContent adds that same orientation to a new Diagram,
/// then a connector, and hands the Diagram to SetResult.
/// </summary>
internal sealed class ContentBuilder : BlockLayoutBase<Owner, Diagram, RenderArgs> {
    public ContentBuilder() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ElementList CreateChildren() {
        var v = new ElementList();
        v.Add(GetOwner().IsHorizontal()
            ? Orientation.Horizontal
            : Orientation.Vertical);

        return v;
    }

    public override void BuildContent(LayoutConstraints constraints, RenderArgs args) {
        var diagram = new Diagram(GetOwner());
        diagram.Items().Add(GetOwner().IsHorizontal()
            ? Orientation.Horizontal
            : Orientation.Vertical);

        // Both endpoints are the constraints' origin and both numeric arguments are zero.
        diagram.Items().Add(new Connector(constraints.GetOrigin(), constraints.GetOrigin(), 0d, 0d));
        SetResult(diagram);
    }
    public override void Finish() {
    }
}
