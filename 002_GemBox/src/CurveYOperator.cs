/*
 * Executes the y path operator. Validation requires four Number operands, and execution passes x1,
 * y1, x3 and y3 in that order to the writer's CurveToY.
 */
using GemBox.Pdf.Objects;

internal sealed class CurveYOperator : IDocumentSource2
{
	// x1 y1 x3 y3 y
	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.PathConstruction;
	public PdfOperator GetMetadata() => PdfOperator.CurveToY;
	public int GetObjectCount() => 141;

	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter operations)
	{
		operations.CurveToY(((PdfNumber) operands[0]).Value, ((PdfNumber) operands[1]).Value,
			((PdfNumber) operands[2]).Value, ((PdfNumber) operands[3]).Value);
	}

	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, 4);
}
