using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal static class ByteParsing {
	/// <summary>
	/// Parses with NumberStyles.Integer, so leading and trailing whitespace and a sign are
	/// accepted; values outside 0..255 return false.
	/// </summary>
	public static bool TryParseByte(string text, IFormatProvider provider, out byte result) {
		return byte.TryParse(text, System.Globalization.NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out byte result) {
		// UTF-8 input is decoded to a string first, so the bytes are copied to an array before
		// parsing.
		return byte.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), System.Globalization.NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> text, out byte result) {
		return byte.TryParse(text, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> text, IFormatProvider provider, out byte result) {
		return byte.TryParse(text.ToString(), System.Globalization.NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> utf8Text, System.Globalization.NumberStyles style, IFormatProvider provider, out byte result) {
		return byte.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<byte> utf8Text, out byte result) {
		return byte.TryParse(System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), System.Globalization.NumberStyles.Integer, null, out result);
	}

	public static bool TryParseByte(ReadOnlySpan<char> text, System.Globalization.NumberStyles style, IFormatProvider provider, out byte result) {
		return byte.TryParse(text, style, provider, out result);
	}
}
