/// <summary>
/// Returns a fixed template, the TextState kind and a constant version. Its handler casts the first
/// operand to CachedNumber, so any other operand type throws InvalidCastException, and passes the
/// integer to the writer.
/// </summary>
internal sealed class TextStyleProvider : IElementStore
{
	public ColorSpace2 GetTemplate() => ColorSpace2.Tr;
	public ClippingKind GetRegistry() => ClippingKind.TextState;

	public int GetVersion() => 252;

	public void __nff746b11ce04fafd0e72961b(OperandList args, ContentWriter2 context)
	{
		context.__n0e8283d86ab3b8cf0e1de816(((CachedNumber)args[0]).GetInt32());
	}

	public Operand2 Lookup(OperandList args) => OperandFactory.chny(this, args);
}
