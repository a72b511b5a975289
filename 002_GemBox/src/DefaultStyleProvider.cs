/// <summary>
/// Fixed descriptor for one content operator: it reports the stroke-path operator, its
/// compatibility level and a constant count, executes by calling Stroke on the writer, and checks
/// operands through OperatorDispatch.
/// </summary>
sealed class DefaultStyleProvider : IDocumentSource2
{
    public DefaultStyleProvider()
    {
    }

    public PdfOperator GetMetadata()
    {
        return PdfOperator.StrokePath;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.PathPainting;
    }

    public int GetObjectCount()
    {
        return 143;
    }

    public void Execute(PdfOperandList a, IPdfContentWriter b)
    {
        b.Stroke();
    }

    public NamedReference GetObject(PdfOperandList a)
    {
        return OperatorDispatch.ValidateOperands(this, a);
    }
}
