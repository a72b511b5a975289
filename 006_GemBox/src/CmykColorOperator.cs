/// <summary>
/// Describes a content-stream operator that takes four numeric operands. It reports ColorSpace2.K,
/// the Color kind and 180, and writes the four operand values to the writer in order. Lookup
/// validates its operands through OperandFactory.chnx, requiring four numbers.
/// </summary>
internal sealed class CmykColorOperator : IElementStore
{
	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.K;
	}

	public ClippingKind GetRegistry()
	{
		return ClippingKind.Color;
	}

	public int GetVersion()
	{
		return 180;
	}

	public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
	{
		writer.__ne13b43d926da771f7a67e241(((NumericObject)operands[0]).GetValue(), ((NumericObject)operands[1]).GetValue(), ((NumericObject)operands[2]).GetValue(), ((NumericObject)operands[3]).GetValue());
	}

	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.chnx(this, operands, PdfObjectType.Number, 4);
	}
}
