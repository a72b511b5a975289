/*
 * Handles a text-state operator: its first operand, cast to a PDF number, goes to the writer's
 * character-spacing setter, and operand checks are delegated to OperatorDispatch.
 */
using GemBox.Pdf.Objects;

internal sealed class CharacterSpacingOperator : IDocumentSource2
{
    public void Execute(PdfOperandList operands, IPdfContentWriter gs) => gs.SetCharacterSpacing(((PdfNumber)operands[0]).Value);
    public int GetObjectCount() => 251;
    public PdfOperator GetMetadata() => PdfOperator.SetCharSpacing;
    public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number);
    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.TextState;
}
