/*
 * Mutable text node: the constructor rejects null or empty input and stores it HTML-decoded, while
 * later appends and prepends are stored exactly as given.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class TextBuffer : INode2
{
	private readonly StringBuilder text;

	public TextBuffer(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentException(StringTable.GetString(-1060905054), StringTable.GetString(-1060908942));
		}
		text = new StringBuilder(HtmlCodec.DecodeHtml(value));
	}

	[SpecialName]
	public override NodeKind2 GetKind()
	{
		return NodeKind2.Text;
	}

	public string GetText()
	{
		return text.ToString();
	}

	public void AppendText(string value)
	{
		text.Append(value);
	}

	public void PrependText(string value)
	{
		text.Insert(0, value);
	}
}
