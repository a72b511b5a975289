/*
 * Content-stream operator that takes two numbers. Lookup builds its check for two numeric
 * operands, and execution passes both values, in order, to the content writer.
 */
using System.Runtime.CompilerServices;

internal sealed class TextMoveOperator : IElementStore
{
	[SpecialName]
	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.TD;
	}

	[SpecialName]
	public ClippingKind GetRegistry()
	{
		return ClippingKind.TextPositioning;
	}

	[SpecialName]
	public int GetVersion()
	{
		return 257;
	}

	public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
	{
		writer.__nd01dab5264a78996108f7088(((NumericObject)operands[0]).GetValue(), ((NumericObject)operands[1]).GetValue());
	}

	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.chnx(this, operands, PdfObjectType.Number, PdfObjectType.Number);
	}
}
