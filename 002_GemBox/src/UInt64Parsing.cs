/*
 * Offers ulong.TryParse overloads over strings, char spans and UTF-8 byte spans, each forwarding
 * to the framework's ulong.TryParse. Byte spans are copied to an array and decoded as UTF-8 into a
 * string first; invalid sequences decode to replacement characters, so such input fails to parse
 * rather than throwing. Overloads without a style use NumberStyles.Integer, which allows
 * surrounding whitespace.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UInt64Parsing
{
	public static bool TryParse(string text, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, out ulong result)
	{
		// Uses NumberStyles.Integer and the current culture, the defaults of this ulong.TryParse
		// overload.
		return ulong.TryParse(text, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> utf8Text, out ulong result)
	{
		// A null provider makes parsing use the current culture.
		return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(text, style, provider, out result);
	}
}
