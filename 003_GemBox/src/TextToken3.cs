/*
 * Holds a text value with a flag that makes ToString wrap it in single quotes.
 */
using System.Text;

internal sealed class TextToken3
{
	private string text;

	private bool isQuoted;

	public TextToken3(string fileName, bool isUncPath)
	{
		this.text = fileName;
		this.isQuoted = isUncPath;
	}

	public string GetText() => this.text;

	public bool IsQuoted() => this.isQuoted;

	public override string ToString()
	{
		var sb = new StringBuilder(64);
		sb.Append(this.GetType().Name);
		// The output is the type name, a label, the text, quoted when the flag is set, and a
		// closing bracket.
		sb.Append(StringTable.GetLabel(-535622967));
		if (this.isQuoted)
		{
			sb.Append('\'').Append(this.text).Append('\'');
		}
		else
		{
			sb.Append(this.text);
		}

		sb.Append(']');
		return sb.ToString();
	}
}
