/// <summary>
/// Describes the rendering-intent operator in the general graphics state group. Execute passes the
/// first operand to the writer as a name, and GetObject validates the operands against the Name
/// object type.
/// </summary>
internal sealed class GraphicsStateOperator5 : IDocumentSource2 {
    public GraphicsStateOperator5() {
    }
    public PdfOperator GetMetadata() {
        return PdfOperator.RenderingIntent;
    }
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.GeneralGraphicsState;
    }
    public int GetObjectCount() {
        return 135;
    }
    public void Execute(PdfOperandList operands, IPdfContentWriter writer) {
        writer.SetRenderingIntent((GemBox.Pdf.Objects.PdfName)operands[0]);
    }
    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Name);
    }
}
