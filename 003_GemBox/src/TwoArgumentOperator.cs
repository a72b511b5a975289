/// <summary>
/// Two content-stream operator descriptors. Each reports its ContentOperator, category and a fixed
/// offset number. ReadEntry hands the stack to OperatorFactory.FixedArgsCount with a number type
/// and a count of 2 or 4, and WriteEntry passes those operands as doubles to the matching
/// OperandWriter call.
/// </summary>
internal sealed class TwoArgumentOperator : IContentWriter
{
	public TwoArgumentOperator()
	{
	}

	public ContentOperator GetOperator()
	{
		return ContentOperator.SetGlyphWidth;
	}

	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.Type3Fonts;
	}

	public int GetOffset()
	{
		return 268;
	}

	public void WriteEntry(OperandList args, OperandWriter context2d)
	{
		// The casts assume every operand is a NumericLiteral; any other operand throws
		// InvalidCastException.
		context2d.SetGlyphWidth(((NumericLiteral)args[0]).GetDouble(),
			((NumericLiteral)args[1]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList stack)
	{
		return OperatorFactory.FixedArgsCount(this, stack, PdfObjectType.Number, 2);
	}
}

/// <summary>
/// Same pattern as above, with four operands forwarded to CurveToStart.
/// </summary>
internal sealed class FourArgumentPathOperator : IContentWriter
{
	public FourArgumentPathOperator()
	{
	}

	public ContentOperator GetOperator()
	{
		return ContentOperator.CurveToStart;
	}

	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.PathConstruction;
	}

	public int GetOffset()
	{
		return 141;
	}

	public void WriteEntry(OperandList args, OperandWriter context2d)
	{
		context2d.CurveToStart(((NumericLiteral)args[0]).GetDouble(),
			((NumericLiteral)args[1]).GetDouble(),
			((NumericLiteral)args[2]).GetDouble(),
			((NumericLiteral)args[3]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList stack)
	{
		return OperatorFactory.FixedArgsCount( this, stack, PdfObjectType.Number, 4 );
	}
}
