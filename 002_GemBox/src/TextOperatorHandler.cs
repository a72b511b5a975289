/// <summary>
/// Represents a "Tr" operator.
/// </summary>
internal sealed class TextOperatorHandler : IDocumentSource2
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TextOperatorHandler"/> class.
    /// </summary>
    public TextOperatorHandler()
    {
    }

    /// <inheritdoc />
    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() => PdfOperator.SetTextRenderMode;

    /// <inheritdoc />
    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.TextState;

    /// <inheritdoc />
    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() => 252;

    /// <inheritdoc />
    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
    {
        // Only the first operand is used. It is cast to PdfInteger, so any other operand type
        // throws InvalidCastException, and its integer Value goes to the writer unchanged as the
        // text rendering mode, with no range check here.
        writer.SetTextRenderingMode(((GemBox.Pdf.Objects.PdfInteger)operands[0]).Value);
    }

    /// <inheritdoc />
    public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateNumberOperand(this, operands);
}
