/// <summary>
/// Describes a path-painting PDF operator. Produce ignores its operands and calls the writer's
/// nonzero legacy fill, while GetObject leaves operand checks to OperatorDispatch.ValidateOperands.
/// </summary>
internal sealed class PaintOperation : IDocumentSource2
{
	public PaintOperation()
	{
	}

	public PdfOperator GetMetadata() => PdfOperator.FillPathObsolete;

	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.PathPainting;

	public int GetObjectCount() => 0x8F;

	public void Produce(PdfOperandList operands, IPdfContentWriter canvas)
	{
		canvas.FillNonZeroLegacy();
	}

	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands);
}
