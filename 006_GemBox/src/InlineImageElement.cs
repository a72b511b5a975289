/// <summary>
/// Handler for inline images. Apply casts the first operand to DecodeContext2 and passes it to
/// WriteInlineImage, and Lookup asks OperandFactory for a stream-typed operand.
/// </summary>
internal sealed class InlineImageElement : IElementStore
{
	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.BI;
	}

	public ClippingKind GetRegistry()
	{
		return ClippingKind.InlineImages;
	}

	public int GetVersion()
	{
		return 223;
	}

	public void Apply(OperandList operands, ContentWriter2 writer)
	{
		writer.WriteInlineImage((DecodeContext2)operands[0]);
	}

	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.Create(this, operands, PdfObjectType.Stream);
	}
}
