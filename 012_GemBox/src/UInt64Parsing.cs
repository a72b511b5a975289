using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class UInt64Parsing
{
	public static bool TryParseUInt64(string text, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<char> text, out ulong result)
	{
		return ulong.TryParse(text, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<char> text, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<byte> utf8Text, NumberStyles style, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), style, provider, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<byte> utf8Text, out ulong result)
	{
		return ulong.TryParse(Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseUInt64(ReadOnlySpan<char> text, NumberStyles style, IFormatProvider provider, out ulong result)
	{
		return ulong.TryParse(text, style, provider, out result);
	}
}
