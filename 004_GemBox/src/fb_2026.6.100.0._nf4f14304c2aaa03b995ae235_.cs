/// <summary>
/// Wraps a fixed string and returns it unchanged as its GetValue result.
/// </summary>
internal sealed class TextValue : ValueSource
{
	private readonly string text;

	public TextValue(string text)
	{
		this.text = text;
	}

	public string ReadText()
	{
		return text;
	}

	public override string GetValue()
	{
		return ReadText();
	}
}
