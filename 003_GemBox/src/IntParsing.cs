/*
 * Integer parsing shims for span and UTF-8 inputs. Each overload converts its input to a string,
 * decoding bytes as UTF-8, and then calls int.TryParse with the matching style and provider.
 * NumberStyles.Integer is used wherever no style is given.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class IntParsing
{
	public static bool TryParse(string text, IFormatProvider provider, out int result)
	{
		// Integer style allows leading and trailing white space and a leading sign, but no
		// thousands separators or decimal point.
		return int.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out int result)
	{
		// Bytes that are not valid UTF-8 are decoded with replacement characters, so parsing then
		// fails instead of throwing.
		return int.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, out int result)
	{
		// Uses the string overload with no provider, so the current culture applies.
		return int.TryParse(text.ToString(), out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, IFormatProvider provider, out int result)
	{
		return int.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, NumberStyles styles, IFormatProvider provider, out int result)
	{
		return int.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), styles, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, out int result)
	{
		// A null provider also makes int.TryParse use the current culture.
		return int.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, NumberStyles styles, IFormatProvider provider, out int result)
	{
		return int.TryParse(text.ToString(), styles, provider, out result);
	}
}
