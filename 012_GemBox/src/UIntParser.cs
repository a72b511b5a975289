using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

/// <summary>
/// Overloads for parsing unsigned integers from strings, chars or UTF-8 bytes.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UIntParser
{
	public static bool TryParseUInt(
		string a,
		IFormatProvider b,
		out uint c)
	{
		return uint.TryParse(a, NumberStyles.Integer, b, out c);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<byte> a,
		IFormatProvider b,
		out uint c)
	{
		// Byte input is decoded as UTF-8 to a string before parsing, which allocates.
		return uint.TryParse(System.Text.Encoding.UTF8.GetString(a.ToArray()), NumberStyles.Integer, b, out c);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<char> a,
		out uint b)
	{
		// Uses current-culture Integer style: leading and trailing whitespace and a sign are
		// accepted; a negative value fails.
		return uint.TryParse(a, out b);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<char> a,
		IFormatProvider b,
		out uint c)
	{
		return uint.TryParse(a.ToString(), NumberStyles.Integer, b, out c);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<byte> a,
		NumberStyles b,
		IFormatProvider c,
		out uint d)
	{
		return uint.TryParse(System.Text.Encoding.UTF8.GetString(a.ToArray()), b, c, out d);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<byte> a,
		out uint b)
	{
		return uint.TryParse(System.Text.Encoding.UTF8.GetString(a.ToArray()), NumberStyles.Integer, null!, out b);
	}

	public static bool TryParseUInt(
		ReadOnlySpan<char> a,
		NumberStyles b,
		IFormatProvider c,
		out uint d)
	{
		return uint.TryParse(a, b, c, out d);
	}
}
