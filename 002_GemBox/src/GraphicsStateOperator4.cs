/*
 * Binds the dash-pattern operator to its handler. GetObject checks for an array followed by a
 * number. Execute then casts operand 0 to PdfArray and operand 1 to PdfNumber, so it relies on
 * that check having passed, and passes both to SetDashPattern.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System.Runtime.CompilerServices;
internal sealed class GraphicsStateOperator4 : IDocumentSource2 {
    public GraphicsStateOperator4() {
    }
    [SpecialName]
    public PdfOperator GetMetadata() {
        return PdfOperator.SetDashPattern;
    }
    [SpecialName]
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.GeneralGraphicsState;
    }
    [SpecialName]
    public int GetObjectCount() {
        return 135;
    }
    public void Execute(PdfOperandList operands, IPdfContentWriter writer) {
        writer.SetDashPattern((PdfArray)operands[0], ((PdfNumber)operands[1]).Value);
    }
    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Array, PdfBasicObjectType.Number);
    }
}
