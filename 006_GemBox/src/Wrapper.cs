/// <summary>
/// A record type that adds nothing to RecordBase2 beyond a factory method that wraps the reader.
/// </summary>
internal sealed class Wrapper : RecordBase2
{
	protected internal Wrapper(ContentReader reader)
		: base(reader) { }

	public static Wrapper Create(ContentReader reader) => new Wrapper(reader);
}
