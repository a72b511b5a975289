/*
 * Pairs a string with an encoding tag, and a plain string converts to it implicitly with the
 * Unicode tag.
 */
using System;
using System.Diagnostics;

internal readonly struct EncodedText : IEquatable<EncodedText>
{
	internal enum TextEncoding
	{
		ASCII = 0,
		JIS = 1,
		Unicode = 2,
		Undefined = 3
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextEncoding encoding;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string text;

	public EncodedText(string str)
		: this(TextEncoding.Unicode, str)
	{
	}

	public EncodedText(TextEncoding encoding, string str)
	{
		text = str;
		this.encoding = encoding;
	}

	public TextEncoding GetEncoding()
	{
		return encoding;
	}

	public string GetText()
	{
		return text;
	}

	public static implicit operator EncodedText(string str)
	{
		return new EncodedText(str);
	}

	public static explicit operator string(EncodedText item)
	{
		return item.GetText();
	}

	public override bool Equals(object obj)
	{
		if (obj is EncodedText)
		{
			EncodedText other = (EncodedText)obj;
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Two values are equal only when both text and tag match, so the same string tagged ASCII and
	/// tagged Unicode differ. String == compares ordinally and allows null text, and GetHashCode
	/// combines the same two parts.
	/// </summary>
	public bool Equals(EncodedText other)
	{
		if (GetText() == other.GetText())
		{
			return GetEncoding() == other.GetEncoding();
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(GetText(), GetEncoding());
	}

	public override string ToString()
	{
		return GetText();
	}
}
