/// <summary>
/// Mutable holder for an alignment mode, starting at AlignmentKind.tdh, and a zoom value, starting
/// at 0.
/// </summary>
sealed class DocumentViewState
{
    AlignmentKind mode = AlignmentKind.tdh;
    double zoom = 0;

    public DocumentViewState() { }

    public AlignmentKind GetMode() => mode;

    public void SetMode(AlignmentKind value) { mode = value; }

    public double GetZoom() => zoom;

    public void SetZoom(double value) { zoom = value; }
}
