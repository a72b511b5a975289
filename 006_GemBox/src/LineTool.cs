/// <summary>
/// Builds layers and drawings tagged filled or outline from the current options; Draw commits a new
/// drawing holding a zero-length segment at the given point.
/// </summary>
internal sealed class LineTool : ToolBase<ToolOptions, Drawing, ToolContext> {
    public LineTool() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override Layer CreateLayer() {
        Layer b = new Layer();
        b.Add(GetOptions().IsFilled() ? EntryKind.Filled : EntryKind.Outline);
        return b;
    }
    public override void Draw(Point b, ToolContext e) {
        Drawing r = new Drawing(GetOptions());
        r.GetLayer().Add(GetOptions().IsFilled() ? EntryKind.Filled : EntryKind.Outline);
        // Start and end are separate clones of the same point, so the segment begins with zero
        // length.
        r.GetLayer().Add((Point)new LineSegment(b.Clone(), b.Clone(), 0d, 0d));
        Commit(r);
    }
    public override void Finish() {
    }
}
