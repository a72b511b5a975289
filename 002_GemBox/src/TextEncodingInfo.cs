/*
 * Looks up a named encoding on each TextEncoding access and uses it in GetBytes to write into a
 * span. IsCustomCode is true only for tag codes 40091 to 40095, inclusive.
 */
using System;
using System.Text;

internal static class TextEncodingInfo
{
	public static Encoding TextEncoding
	{
		get
		{
			return Encoding.GetEncoding(ResourceStrings.ResolveString(1898411743));
		}
	}
	public static bool IsCustomCode(TagKind a)
	{
		var code = (int)a;
		bool result;
		if (code >= 40091 && code <= 40095)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	public static int GetBytes(string a, Span<byte> b)
	{
		return EncodingHeaderCodec.WriteString(TextEncoding, a, b);
	}
}
