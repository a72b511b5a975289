/// <summary>
/// Holds a primary and a secondary string array and hands back the same references it was built
/// with. Create turns a null or empty input into an empty array and returns the shared Empty
/// instance when both inputs are null or empty, so neither getter ever returns null.
/// </summary>
internal sealed class ArrayPair
{
	readonly string[] imports;
	readonly string[] footnotes;

	ArrayPair(string[] imports, string[] footnotes)
	{
		this.imports = imports;
		this.footnotes = footnotes;
	}

	public static readonly ArrayPair Empty = new ArrayPair(System.Array.Empty<string>(), System.Array.Empty<string>());

	public static ArrayPair Create(string[] imports, string[] footnotes)
	{
		if ((imports is null || imports.Length == 0) &&
			(footnotes is null || footnotes.Length == 0))
			return Empty;

		if (imports is null || imports.Length == 0)
			imports = System.Array.Empty<string>();

		if (footnotes is null || footnotes.Length == 0)
			footnotes = System.Array.Empty<string>();

		return new ArrayPair(imports, footnotes);
	}

	public string[] GetPrimary() => imports;

	public string[] GetSecondary() => footnotes;
}
