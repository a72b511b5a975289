using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DoubleParser
{
	public static bool TryParseDouble(string text, IFormatProvider provider, out double result)
	{
		return double.TryParse(text, NumberStyles.Float, provider, out result);
	}

	/// <summary>
	/// Byte input is decoded as UTF-8 into a new string before parsing.
	/// </summary>
	public static bool TryParseDouble(ReadOnlySpan<byte> text, IFormatProvider provider, out double result)
	{
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, provider, out result);
	}

	/// <summary>
	/// This overload uses the default styles (Float plus AllowThousands) and the current culture,
	/// unlike the others, which use Float only.
	/// </summary>
	public static bool TryParseDouble(ReadOnlySpan<char> text, out double result)
	{
		return double.TryParse(text, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<char> text, IFormatProvider provider, out double result)
	{
		return double.TryParse(text.ToString(), NumberStyles.Float, provider, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<byte> text, NumberStyles styles, IFormatProvider provider, out double result)
	{
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), styles, provider, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<byte> text, out double result)
	{
		// A null provider means the current culture.
		return double.TryParse(Encoding.UTF8.GetString(text.ToArray()), NumberStyles.Float, null, out result);
	}

	public static bool TryParseDouble(ReadOnlySpan<char> text, NumberStyles styles, IFormatProvider provider, out double result)
	{
		return double.TryParse(text, styles, provider, out result);
	}
}
