/// <summary>
/// Describes the close, fill with the even-odd rule, and stroke operator. It reports its operator
/// and level, and executes by calling the writer's matching method.
/// </summary>
internal sealed class CloseFillEvenOddAndStrokeOperator : IDocumentSource2
{
	public CloseFillEvenOddAndStrokeOperator() { }

	public PdfOperator GetMetadata() => PdfOperator.CloseFillEvenOddAndStroke;

	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.PathPainting;

	public int GetObjectCount() => 143;

	/// <inheritdoc />
	public void Execute(PdfOperandList operands, IPdfContentWriter writer) => writer.CloseFillEvenOddAndStroke();

	/// <inheritdoc/>
	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands);
}
