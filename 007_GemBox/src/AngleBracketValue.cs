/*
 * Holds a header value with one pair of outer angle brackets removed. In address mode the trimmed
 * text goes through AddressParser.ParseAddrSpec, which is told whether it is bracketed; otherwise
 * StoreValue strips the brackets. SetValue also rewrites the header body when a header is
 * attached.
 */
using System;
using GemBox.Email.Mime;

internal sealed class AngleBracketValue : HeaderEditor
{
	private readonly bool isAddress;

	private string value;

	public AngleBracketValue(Header header, bool address)
		: base(false, header)
	{
		isAddress = address;
	}

	public AngleBracketValue(string text, bool address)
		: base(false, null)
	{
		isAddress = address;
		ApplyValue(text);
	}

	public string GetValue()
	{
		return value;
	}

	public void SetValue(string text)
	{
		ApplyValue(text);
		if (GetHeader() != null)
		{
			SetBody(StringPool.GetString(-1530327221) + value + StringPool.GetString(-1530327229));
		}
	}

	private void ApplyValue(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(StringPool.GetString(-1530331424));
		}
		// Blank address text is rejected before trimming, which also keeps text[0] below from
		// indexing an empty string.
		if (isAddress && text.Trim().Length == 0)
		{
			throw new ArgumentException(StringPool.GetString(-1530331397), StringPool.GetString(-1530331368));
		}
		text = text.Trim();
		if (isAddress)
		{
			value = AddressParser.ParseAddrSpec(text, text[0] == '<' && text[text.Length - 1] == '>');
		}
		else
		{
			StoreValue(text);
		}
	}

	/// <summary>
	/// Text must not be null; "&lt;a@b&gt;" becomes "a@b", "&lt;&gt;" becomes "", and text lacking
	/// either end bracket is kept unchanged.
	/// </summary>
	public void StoreValue(string text)
	{
		if (text.Length > 0 && text[0] == '<' && text[text.Length - 1] == '>')
		{
			text = text.Substring(1, text.Length - 2);
		}
		value = text;
	}
}
