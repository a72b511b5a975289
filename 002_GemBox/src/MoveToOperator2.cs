/*
 * Describes the move-to content operator: it reports PdfOperator.MoveTo and the PathConstruction
 * level, checks for two numeric operands through OperatorDispatch, and runs by passing both
 * numbers to the writer.
 */
using GemBox.Pdf.Objects;

internal sealed class MoveToOperator2 : IDocumentSource2
{
	public MoveToOperator2()
	{
	}

	public PdfOperator GetMetadata()
	{
		return PdfOperator.MoveTo;
	}

	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.PathConstruction;
	}

	public int GetObjectCount()
	{
		return 140;
	}

	public void Execute(PdfOperandList operands, IPdfContentWriter writer)
	{
		// Operands must be checked first, because a non-number here makes the cast throw
		// InvalidCastException.
		writer.MoveTo(((PdfNumber)operands[0]).Value, ((PdfNumber)operands[1]).Value);
	}

	public NamedReference GetObject(PdfOperandList operands)
	{
		return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, 2);
	}
}
