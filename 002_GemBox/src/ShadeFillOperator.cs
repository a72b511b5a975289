/*
 * Describes the shading fill operator, which takes one operand. Validation checks for a single
 * Name, and execution casts operands[0] to a name and passes it to the writer's PaintXObject.
 */
using GemBox.Pdf.Objects;

internal sealed class ShadeFillOperator : IDocumentSource2
{
	public ShadeFillOperator() { }

	public PdfOperator GetMetadata() => PdfOperator.ShadeFill;

	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.ShadingPatterns;

	public int GetObjectCount() => 190;

	/// <inheritdoc />
	public void Execute(PdfOperandList operands, IPdfContentWriter writer) => writer.PaintXObject((PdfName)operands[0]);

	/// <inheritdoc />
	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Name);
}
