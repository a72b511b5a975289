/// <summary>
/// Content-stream operator entry for setting line width, in the general graphics-state category.
/// Writing emits the first operand as a number, and reading delegates to OperatorFactory with a
/// Number operand type.
/// </summary>
internal sealed class StateOperator : IContentWriter
{
	public StateOperator()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ContentOperator GetOperator()
	{
		return ContentOperator.SetLineWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.GeneralGraphicsState;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetOffset()
	{
		return 135;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		// The first operand must be a NumericLiteral; any other operand type makes the cast throw.
		writer.WriteNumber(((NumericLiteral)(object)operands[0]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.Create((IContentWriter)this, operands, PdfObjectType.Number);
	}
}
