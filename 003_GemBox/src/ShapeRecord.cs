/*
 * Handles the path-construction operator ContentOperator.CurveToEnd. Reading asks OperatorFactory
 * for four number operands. Writing takes operands 0 to 3 as NumericLiteral values and passes
 * their doubles to AppendCurveToEnd.
 */
using System.Runtime.CompilerServices;

internal sealed class ShapeRecord : IContentWriter
{
	[SpecialName]
	public ContentOperator GetOperator()
	{
		return ContentOperator.CurveToEnd;
	}

	[SpecialName]
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.PathConstruction;
	}

	[SpecialName]
	public int GetOffset()
	{
		return 141;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		// Operands 0 to 3 must be NumericLiteral instances in this order; anything else makes the
		// cast throw.
		writer.AppendCurveToEnd(((NumericLiteral)(object)operands[0]).GetDouble(), ((NumericLiteral)(object)operands[1]).GetDouble(), ((NumericLiteral)(object)operands[2]).GetDouble(), ((NumericLiteral)(object)operands[3]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.Create(this, operands, PdfObjectType.Number, 4);
	}
}
