/*
 * Describes the SetTextRise content operator in the TextState category. Writing emits operand 0 as
 * a double, and the cast throws if that operand is not a NumericLiteral. Reading hands the
 * operands to OperatorFactory.wuo, which expects a Number.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

#nullable enable

internal sealed class NumericAxisFormat : IContentWriter
{
	[SpecialName]
	public ContentOperator GetOperator()
	{
		return ContentOperator.SetTextRise;
	}

	[SpecialName]
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.TextState;
	}

	[SpecialName]
	public int GetOffset()
	{
		return 252;
	}

	public NumericAxisFormat()
	{
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		writer.__n403f8d70cece1d0f268c7932(((NumericLiteral)operands[0]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.wuo(this, operands, PdfObjectType.Number);
	}
}
