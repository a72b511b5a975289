using System.Diagnostics;
using System.IO;


/// <summary>
/// Holds a label's text together with its code and index; only the text can change after
/// construction.
/// </summary>
internal sealed class LabelInfo
{
	private string _text;
	private readonly string _code;
	private readonly int _index;
	public LabelInfo(string text, string code, int index)
	{
		SetText(text);
		_code = code;
		_index = index;
	}

	public string GetText()
	{
		return _text;
	}
	public void SetText(string value)
	{
		_text = value;
	}
	public string GetCode()
	{
		return _code;
	}
	public int GetIndex()
	{
		return _index;
	}
} // class
