/// <summary>
/// Content-stream operator descriptor. Execute opens a marked-content section on the writer, named
/// by the first operand, and GetObject checks the operands against the Name type through
/// OperatorDispatch.
/// </summary>
internal sealed class NameOperator : IDocumentSource2
{
    public NameOperator()
    {
    }

    public PdfOperator GetMetadata() => PdfOperator.PaintXObject;

    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.XObjects;

    public int GetObjectCount() => 210;

    public void Execute(PdfOperandList instruction, IPdfContentWriter writer) => writer.BeginMarkedContent((GemBox.Pdf.Objects.PdfName)instruction[0]);

    public NamedReference GetObject(PdfOperandList instruction) => OperatorDispatch.ValidateOperands(this, instruction, GemBox.Pdf.Objects.PdfBasicObjectType.Name);
}
