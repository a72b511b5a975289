/// <summary>
/// Operator handler that pairs PdfOperator.ClosePath with the PathConstruction compatibility level.
/// GetObject validates against no listed operand types, and WriteTo ignores its operands and only
/// calls ClosePath on the builder.
/// </summary>
internal sealed class PathConstructionOperator : IDocumentSource2
{
    #region Properties

    public PdfOperator GetMetadata()
    {
        var result = PdfOperator.ClosePath;
        return result;
    }

    public CompatibilityLevel GetColorSpace()
    {
        var result = CompatibilityLevel.PathConstruction;
        return result;
    }

    public int GetObjectCount()
    {
        var result = 141;
        return result;
    }

    #endregion

    #region Methods

    public void WriteTo(PdfOperandList operands, IPdfContentWriter builder)
    {
        builder.ClosePath();
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands);
    }

    #endregion
}
