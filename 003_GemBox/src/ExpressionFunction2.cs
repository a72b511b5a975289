/// <summary>
/// Handler for the MoveTo path-construction operator: reading requires two number operands, and
/// writing passes both to the operand writer as doubles.
/// </summary>
internal sealed class ExpressionFunction2 : IContentWriter
{
	public ExpressionFunction2()
	{
	}

	public ContentOperator GetOperator()
	{
		return ContentOperator.MoveTo;
	}

	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.PathConstruction;
	}

	public int GetOffset()
	{
		return 140;
	}

	public void WriteEntry(OperandList a, OperandWriter b)
	{
		b.__n347fce73f74eb655472cf5c7(((NumericLiteral)a[0]).GetDouble(), ((NumericLiteral)a[1]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList a)
	{
		return OperatorFactory.wuo(this, a, PdfObjectType.Number, 2);
	}
}
