internal sealed class OptionalText
{
	public static readonly OptionalText Empty;

	private readonly string text;

	private OptionalText(string s)
	{
		text = s;
	}

	static OptionalText()
	{
		Empty = new OptionalText(null);
	}

	/// <summary>
	/// Null and empty input both map to the shared Empty instance. GetText therefore never returns
	/// an empty string; for Empty it returns null.
	/// </summary>
	public static OptionalText Create(string s)
	{
		if (!string.IsNullOrEmpty(s))
		{
			return new OptionalText(s);
		}
		return Empty;
	}

	public string GetText()
	{
		return text;
	}
}
