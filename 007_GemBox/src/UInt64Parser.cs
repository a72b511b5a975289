/*
 * Overloads of unsigned 64-bit parsing over strings, char spans and UTF-8 byte spans, each turning
 * its input into a string for ulong.TryParse. Overloads without a style use NumberStyles.Integer.
 * That style accepts leading and trailing whitespace and a leading sign, though a negative value
 * such as -1 still fails. A null provider means the current culture.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Encoding = System.Text.Encoding;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UInt64Parser
{
	public static bool TryParseUInt64(string s, IFormatProvider? provider, out ulong result)
	{
		return ulong.TryParse(s, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<byte> s, IFormatProvider? provider, out ulong result)
	{
		// Byte input is decoded as UTF-8 into a new string; invalid bytes become replacement
		// characters, and the parse then fails.
		return ulong.TryParse(Encoding.UTF8.GetString(s.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<char> s, out ulong result)
	{
		// This overload uses the current culture with the default integer style.
		return ulong.TryParse(s.ToString(), out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<char> s, IFormatProvider? provider, out ulong result)
	{
		return ulong.TryParse(s.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<byte> s, NumberStyles style, IFormatProvider? provider, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(s.ToArray()), style, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<byte> s, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(s.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<char> s, NumberStyles style, IFormatProvider? provider, out ulong result)
	{
		return ulong.TryParse(s.ToString(), style, provider, out result);
	}
}
