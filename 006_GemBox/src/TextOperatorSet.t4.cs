/// <summary>
/// Handles a text-positioning operator whose template is ColorSpace2.Td. Execute casts the first
/// two operands to NumericObject and passes them to MoveTextPosition. Lookup builds an operand that
/// expects two numbers.
/// </summary>
internal sealed class TextOperatorSet : IElementStore
{
	public TextOperatorSet()
	{
	}

	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.Td;
	}

	public ClippingKind GetRegistry()
	{
		return ClippingKind.TextPositioning;
	}

	public int GetVersion()
	{
		return 0x101;
	}

	public void Execute(OperandList operands, ContentWriter2 writer)
	{
		writer.MoveTextPosition(((NumericObject)operands[0]).GetValue(), ((NumericObject)operands[1]).GetValue());
	}

	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.Create(this, operands, PdfObjectType.Number, PdfObjectType.Number);
	}

}
