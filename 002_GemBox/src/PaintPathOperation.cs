/// <summary>
/// Content operator that fills the current path with the even-odd rule. It reports its operator and
/// its path-painting compatibility group, and Apply calls the writer's FillEvenOdd.
/// </summary>
internal sealed class PaintPathOperation : IDocumentSource2
{
    public PaintPathOperation()
    {
    }

    public PdfOperator GetMetadata()
    {
        return PdfOperator.FillPathEvenOdd;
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
        writer.FillEvenOdd();
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        // Operand checking is delegated to the shared dispatch helper, which receives this
        // operator.
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
