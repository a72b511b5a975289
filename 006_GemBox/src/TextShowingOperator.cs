/// <summary>
/// Content-stream operator that reports ColorSpace2.TJ, the TextShowing kind and 259. It requires
/// one array operand and passes it to the writer as a PdfArray.
/// </summary>
internal sealed class TextShowingOperator : IElementStore
{
	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.TJ;
	}

	public ClippingKind GetRegistry()
	{
		return ClippingKind.TextShowing;
	}

	public int GetVersion()
	{
		return 259;
	}

	public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
	{
		writer.__nc8995b0951f89e0f030449c6((PdfArray)operands[0]);
	}

	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.chnx(this, operands, PdfObjectType.Array);
	}
}
