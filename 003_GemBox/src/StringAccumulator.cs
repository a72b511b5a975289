/// <summary>
/// Text content part created from a non-empty string passed through NamedColors.scd, which can then
/// grow at either end; null or empty input throws ArgumentException.
/// </summary>
internal sealed class StringAccumulator : ContentPart
{
	private readonly System.Text.StringBuilder text;

	public StringAccumulator(string a)
	{
		if (string.IsNullOrEmpty(a))
		{
			throw new System.ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535376304));
		}
		text = new System.Text.StringBuilder(NamedColors.scd(a));
	}

	public override ContentType ContentKind()
	{
		return ContentType.Text;
	}

	public string GetText()
	{
		return text.ToString();
	}

	public void AppendText(string a)
	{
		text.Append(a);
	}

	public void PrependText(string a)
	{
		text.Insert(0, a);
	}
}
