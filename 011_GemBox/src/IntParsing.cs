/*
 * Wraps int.TryParse for strings, char spans and UTF-8 byte spans. Byte-span overloads first copy
 * the bytes to an array and decode them as UTF-8 into a string. Overloads with no style argument
 * use NumberStyles.Integer, which allows surrounding whitespace and a leading sign.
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
	public static bool TryParseInt(string source, IFormatProvider provider, out int value)
		=> int.TryParse(source, NumberStyles.Integer, provider, out value);

	public static bool TryParseInt(ReadOnlySpan<byte> source, IFormatProvider provider, out int value)
		=> int.TryParse(Encoding.UTF8.GetString(source.ToArray()), NumberStyles.Integer, provider, out value);

	public static bool TryParseInt(ReadOnlySpan<char> value, out int result) => int.TryParse(value, out result);

	public static bool TryParseInt(ReadOnlySpan<char> value, IFormatProvider provider, out int result)
		=> int.TryParse(value.ToString(), NumberStyles.Integer, provider, out result);

	public static bool TryParseInt(ReadOnlySpan<byte> source, NumberStyles style, IFormatProvider provider, out int value)
		=> int.TryParse(Encoding.UTF8.GetString(source.ToArray()), style, provider, out value);

	/// <summary>
	/// A null provider makes int.TryParse use the current culture.
	/// </summary>
	public static bool TryParseInt(ReadOnlySpan<byte> source, out int value)
		=> int.TryParse(Encoding.UTF8.GetString(source.ToArray()), NumberStyles.Integer, null, out value);

	public static bool TryParseInt(ReadOnlySpan<char> source, NumberStyles style, IFormatProvider provider, out int value)
		=> int.TryParse(source, style, provider, out value);
}
