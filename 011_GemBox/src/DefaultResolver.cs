/// <summary>
/// Copies context.aprb into count; Resolve returns null when that count is positive, and otherwise
/// the result of StringTable.aonk.
/// </summary>
internal sealed class DefaultResolver : ResolverBase
{
	public DefaultResolver() { }
	protected override string Resolve(bool isStrict, RequestContext context, ResponseSink sink, ref ResolveState state, ref string first, ref string second, ref int count)
	{
		count = context.aprb;
		if (count > 0) return null;
		return StringTable.aonk(602928894);
	}
}
