/*
 * Describes the quote text-showing operator. ReadEntry checks its operands as number, number and
 * string, and WriteEntry passes the two numbers as doubles, with the string, to the writer's
 * spacing text call.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class CallFunction : IContentWriter
{
	public CallFunction()
	{
	}

	[SpecialName]
	public ContentOperator GetOperator()
	{
		return ContentOperator.Quote;
	}

	[SpecialName]
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.TextShowing;
	}

	[SpecialName]
	public int GetOffset()
	{
		return 259;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		// The casts rely on the Number, Number, String order that ReadEntry enforces; any other
		// layout throws InvalidCastException.
		writer.ShowTextWithSpacing(((NumericLiteral)operands[0]).GetDouble(), ((NumericLiteral)operands[1]).GetDouble(), (GlyphKey)operands[2]);
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.CreateResult(this, operands, PdfObjectType.Number, PdfObjectType.Number, PdfObjectType.String);
	}
}
