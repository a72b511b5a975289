/// <summary>
/// Fills, once in the static constructor, a shared read-only lookup table with four label pairs.
/// The last pair is added through AddLast, whose result is built and stored.
/// </summary>
internal static class LookupTables
{
	public static readonly LookupBuilder LookupTable;

	static LookupTables()
	{
		LookupBuilder builder = new LookupBuilder();
		builder.Add(StringTable.GetLabel(-535784074), StringTable.GetLabel(-535711644));
		builder.Add(StringTable.GetLabel(-535784303), StringTable.GetLabel(-535784263));
		builder.Add(StringTable.GetLabel(-535784269), StringTable.GetLabel(-535784229));
		LookupTable = builder.AddLast(StringTable.GetLabel(-535784233), StringTable.GetLabel(-535784269)).Build();
	}
}
