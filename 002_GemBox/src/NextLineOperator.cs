/// <summary>
/// Operator entry for T*: it reports its operator, text-positioning level and a fixed count,
/// validates the operands through OperatorDispatch with no operand types listed, and moves the
/// writer to the next line when executed.
/// </summary>
internal sealed class NextLineOperator : IDocumentSource2
{
    public PdfOperator GetMetadata()
    {
        return PdfOperator.T_star;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.TextPositioning;
    }

    public int GetObjectCount()
    {
        return 258;
    }

    public void Execute(PdfOperandList operands, IPdfContentWriter writer)
    {
        writer.NextLine();
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
