/// <summary>
/// Describes the fill-and-stroke operator by reporting its operator, compatibility level and a
/// fixed count. Apply calls FillAndStroke without reading the operands, and GetObject checks
/// operands through OperatorDispatch.
/// </summary>
internal sealed class PathPaintingOptions : IDocumentSource2
{
    public PathPaintingOptions()
    {
    }

    public PdfOperator GetMetadata()
    {
        return PdfOperator.FillAndStroke;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.PathPainting;
    }

    public int GetObjectCount()
    {
        return 143;
    }

    public void Apply(PdfOperandList operands, IPdfContentWriter writer)
    {
        writer.FillAndStroke();
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
