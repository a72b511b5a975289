/// <summary>
/// Immutable pair of a ushort code and a name string, both set by the constructor and read back
/// through getters.
/// </summary>
internal sealed class GlyphNameEntry
{
	private readonly ushort code;

	private readonly string name;

	internal GlyphNameEntry(ushort groupId, string text)
	{
		name = text;
		code = groupId;
	}

	public ushort GetCode()
	{
		return code;
	}

	public string GetName()
	{
		return name;
	}
}
