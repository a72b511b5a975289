using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class SByteParser
{
	public static bool TryParseSByte(string text, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(text, NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, IFormatProvider provider, out sbyte result)
	{
		// The UTF-8 overloads copy the bytes into a string before parsing; values outside -128 to
		// 127 return false.
		return sbyte.TryParse(global::System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseSByte(ReadOnlySpan<char> text, out sbyte result)
	{
		// Uses NumberStyles.Integer and the current culture.
		return sbyte.TryParse(text, out result);
	}

	public static bool TryParseSByte(ReadOnlySpan<char> text, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(text.ToString(), NumberStyles.Integer, provider, out result);
	}

	public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, NumberStyles styles, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(global::System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), styles, provider, out result);
	}

	public static bool TryParseSByte(ReadOnlySpan<byte> utf8Text, out sbyte result)
	{
		return sbyte.TryParse(global::System.Text.Encoding.UTF8.GetString(utf8Text.ToArray()), NumberStyles.Integer, null, out result);
	}

	public static bool TryParseSByte(ReadOnlySpan<char> text, NumberStyles styles, IFormatProvider provider, out sbyte result)
	{
		return sbyte.TryParse(text, styles, provider, out result);
	}
}
