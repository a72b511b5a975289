/*
 * Describes one general-graphics-state content operator that carries a single number: writing
 * emits operand 0 as a double, and reading passes the operands to OperatorFactory, which expects a
 * Number.
 */
using System.Runtime.CompilerServices;

internal sealed class GraphicsStateOperator2 : IContentWriter
{
	[SpecialName]
	public ContentOperator GetOperator()
	{
		return ContentOperator.SetMiterLimit;
	}

	[SpecialName]
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.GeneralGraphicsState;
	}

	[SpecialName]
	public int GetOffset()
	{
		return 135;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		// Operand 0 must be a NumericLiteral; any other operand type makes the cast throw
		// InvalidCastException.
		writer.WriteNumber(((NumericLiteral)operands[0]).GetDouble());
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.Create(this, operands, PdfObjectType.Number);
	}
}
