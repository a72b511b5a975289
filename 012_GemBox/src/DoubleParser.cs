using System;
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DoubleParser
{
	/// <summary>
	/// NumberStyles.Float accepts surrounding whitespace, a leading sign, a decimal point and an
	/// exponent, but no thousands separators. A null provider means the current culture.
	/// </summary>
	public static bool TryParseDouble(string text, IFormatProvider provider, out double result) {
		return double.TryParse(text, NumberStyles.Float, provider, out result);
	}
	/// <summary>
	/// Bytes are decoded as UTF-8 first. Invalid sequences become replacement characters, so
	/// parsing fails.
	/// </summary>
	public static bool TryParseDouble(ReadOnlySpan<byte> text, IFormatProvider provider, out double result) {
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, provider, out result);
	}
	/// <summary>
	/// Unlike the other overloads, this one uses the default styles, which also allow thousands
	/// separators, and the current culture.
	/// </summary>
	public static bool TryParseDouble(ReadOnlySpan<char> text, out double result) {
		return double.TryParse(text, out result);
	}
	public static bool TryParseDouble(ReadOnlySpan<char> text, IFormatProvider provider, out double result) {
		return double.TryParse(text.ToString(), NumberStyles.Float, provider, out result);
	}
	public static bool TryParseDouble(ReadOnlySpan<byte> text, NumberStyles styles, IFormatProvider provider, out double result) {
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), styles, provider, out result);
	}
	public static bool TryParseDouble(ReadOnlySpan<byte> text, out double result) {
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, null, out result);
	}
	public static bool TryParseDouble(ReadOnlySpan<char> text, NumberStyles styles, IFormatProvider provider, out double result) {
		return double.TryParse(text, styles, provider, out result);
	}
}
