using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using External.Svg;
using GemBox.Presentation;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class Int16Parser
{
	/// <summary>
	/// NumberStyles.Integer allows leading and trailing white space and a leading sign, but no
	/// group separators or decimal point. A value outside -32768..32767 returns false with result
	/// 0. A null provider means the current culture.
	/// </summary>
	public static bool TryParseInt16(string text, IFormatProvider provider, out short result)
	{
		return short.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out short result)
	{
		// The UTF-8 overloads decode to a string first. Invalid byte sequences become U+FFFD, so
		// the parse fails.
		return short.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<char> text, out short result)
	{
		// Uses the current culture and NumberStyles.Integer.
		return short.TryParse(text, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<char> text, IFormatProvider provider, out short result)
	{
		return short.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out short result)
	{
		return short.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<byte> utf8Text, out short result)
	{
		return short.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseInt16(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out short result)
	{
		return short.TryParse(text, style, provider, out result);
	}
}
