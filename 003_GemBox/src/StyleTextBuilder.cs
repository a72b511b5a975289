/*
 * Holds the working state for building styled text: a StringBuilder started from the given text
 * (empty when null), the text box, two text-format sources fixed at construction, and a flag,
 * pending index and label that callers set and read as they go. It does no processing itself, and
 * GetTextBuilder returns the stored builder, so edits made through it change the held text.
 */
using System.Text;
using GemBox.Spreadsheet.Drawing;

internal sealed class StyleTextBuilder
{
	public StyleTextBuilder(string text, ITextFormatHolder senderFont, ITextFormatHolder receiverFont, TextBox textBox)
	{
		this.text = text != null ? new StringBuilder(text) : new StringBuilder();
		this.firstSource = senderFont;
		this.secondSource = receiverFont;
		this.textBox = textBox;
	}

	public StringBuilder GetTextBuilder()
	{
		return text;
	}

	public TextBox GetTextBox()
	{
		return textBox;
	}

	public bool GetFlag()
	{
		return flag;
	}

	public void SetFlag(bool value)
	{
		flag = value;
	}

	public int? GetPendingIndex()
	{
		return pendingIndex;
	}

	public void SetPendingIndex(int? value)
	{
		pendingIndex = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	internal ITextFormatHolder GetFirstSource()
	{
		return firstSource;
	}

	internal ITextFormatHolder GetSecondSource()
	{
		return secondSource;
	}

	private readonly StringBuilder text;

	private readonly TextBox textBox;

	private bool flag;

	private int? pendingIndex;

	private string label;

	private readonly ITextFormatHolder firstSource;

	private readonly ITextFormatHolder secondSource;
}
