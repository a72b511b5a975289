/*
 * Binds the stroke-color content operator, in the Color category, to its handler. GetObject first
 * checks that every operand is a number. Execute then passes the whole operand list to the
 * writer's SetStrokeColor.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System.Runtime.CompilerServices;
internal sealed class ColorOperator : IDocumentSource2 {
    public ColorOperator() {
    }
    [SpecialName]
    public PdfOperator GetMetadata() {
        return PdfOperator.SetStrokeColor;
    }
    [SpecialName]
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.Color;
    }
    [SpecialName]
    public int GetObjectCount() {
        return 180;
    }
    public void Execute(PdfOperandList operands, IPdfContentWriter writer) {
        writer.SetStrokeColor(operands);
    }
    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateAllOperands(this, operands, PdfBasicObjectType.Number);
    }
}
