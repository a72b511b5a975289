/*
 * Wraps double.TryParse for strings, char spans and byte spans. Byte spans are decoded as UTF-8
 * into a new string, and char spans are copied with ToString, so every overload allocates.
 * Overloads without an explicit NumberStyles use NumberStyles.Float, except the char-span overload
 * that takes no provider.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DoubleParser
{
	public static bool TryParse(string text, IFormatProvider provider, out double result)
	{
		return double.TryParse(text, NumberStyles.Float, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> text, IFormatProvider provider, out double result)
	{
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, out double result)
	{
		// This uses double.TryParse's default styles, which also accept thousands separators,
		// together with the current culture, unlike the Float-only overloads.
		return double.TryParse(text.ToString(), out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, IFormatProvider provider, out double result)
	{
		return double.TryParse(text.ToString(), NumberStyles.Float, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> text, NumberStyles styles, IFormatProvider provider, out double result)
	{
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), styles, provider, out result);
	}

	public static bool TryParse(ReadOnlySpan<byte> text, out double result)
	{
		// A null provider makes double.TryParse use the current culture.
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, null, out result);
	}

	public static bool TryParse(ReadOnlySpan<char> text, NumberStyles styles, IFormatProvider provider, out double result)
	{
		return double.TryParse(text.ToString(), styles, provider, out result);
	}
}
