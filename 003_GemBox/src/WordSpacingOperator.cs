/// <summary>
/// Word-spacing operator in the text-state category. Reading checks for a number operand through
/// OperatorFactory.Create. Writing casts the first operand to NumericLiteral and writes its double.
/// </summary>
internal sealed class WordSpacingOperator : IContentWriter
{
	public WordSpacingOperator() { }

	public ContentOperator GetOperator()
	{
		return ContentOperator.SetWordSpacing;
	}

	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.TextState;
	}

	public int GetOffset()
	{
		return 251;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		writer.WriteNumber(((NumericLiteral)operands[0]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.Create(this, operands, PdfObjectType.Number);
	}
}
