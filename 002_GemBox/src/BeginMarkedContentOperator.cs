/*
 * Executes a one-operand marked-content operator. Validation requires a single Name operand, and
 * execution casts operand 0 to PdfName and hands it to the content writer's
 * DrawMarkedContentPoint.
 */
using GemBox.Pdf.Objects;

internal sealed class BeginMarkedContentOperator : IDocumentSource2
{
	// /Tag BMC
	public PdfOperator GetMetadata() => PdfOperator.BeginMarkedContent;
	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.MarkedContent;
	public int GetObjectCount() => 561;

	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter operations)
	{
		operations.DrawMarkedContentPoint((PdfName) operands[0]);
	}

	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Name);
}
