/// <summary>
/// Describes one content-stream operator. It reports a fixed operator, compatibility level and
/// number, and validates its two operands as a name and a property list. Execute passes them to the
/// writer to begin marked content with properties.
/// </summary>
internal sealed class MarkedContentOperator : IDocumentSource2 {
    public MarkedContentOperator() {
    }
    public PdfOperator GetMetadata() {
        return PdfOperator.MarkedPointProperties;
    }
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.MarkedContent;
    }
    public int GetObjectCount() {
        return 561;
    }
    public void Execute(PdfOperandList operands, IPdfContentWriter writer) {
        writer.BeginMarkedContentWithProperties((GemBox.Pdf.Objects.PdfName)operands[0], operands[1]);
    }
    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Name, PdfObjectType2.PropertyList);
    }
}
