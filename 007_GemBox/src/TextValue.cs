/// <summary>
/// Wraps a string. Create returns the shared Empty instance, whose text is null, for null or empty
/// input.
/// </summary>
internal sealed class TextValue
{
	private readonly string text;

	private TextValue(string text)
	{
		this.text = text;
	}

	public static readonly TextValue Empty = new TextValue(null);

	public static TextValue Create(string text)
	{
		if (!string.IsNullOrEmpty(text))
			return new TextValue(text);
		return Empty;
	}

	public string GetText() => text;
}
