/// <summary>
/// Immutable pair of a double weight and a PDF point, set by the constructor and exposed only
/// through readonly getters, so a value never changes after it is created.
/// </summary>
internal struct WeightedPoint {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double weight;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Content.PdfPoint point;

    public WeightedPoint(double weight, GemBox.Pdf.Content.PdfPoint point)
    {
        this.weight = weight;
        this.point = point;
    }

    public readonly double GetWeight()
    {
        return weight;
    }

    public readonly GemBox.Pdf.Content.PdfPoint GetPoint()
    {
        return point;
    }
}
