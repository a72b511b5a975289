/// <summary>
/// Matcher that rejects every character and returns a new TextFormatEngine for any path.
/// </summary>
internal sealed class PlainTextRules : CharSetMatcher
{
	public PlainTextRules()
	{
	}

	public override ValueFormatter2 ParseName(string path)
	{
		return new TextFormatEngine();
	}

	public override bool MatchesChar(char c)
	{
		return false;
	}
}
