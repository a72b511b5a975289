/*
 * Content node of kind CData that wraps a text value. The value is never null or empty, because
 * both the constructor and SetText throw ArgumentException for such input, and a rejected SetText
 * keeps the previous text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

#nullable enable

internal sealed class CDataSection : ContentPart
{
	private string text;

	[SpecialName]
	public override ContentType NodeKind()
	{
		return ContentType.CData;
	}

	public CDataSection(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			throw new ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535375995));
		}
		this.text = text;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentException(StringTable.GetLabel(-535375952), StringTable.GetLabel(-535375915));
		}
		text = value;
	}
}
