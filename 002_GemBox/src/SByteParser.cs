using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class SByteParser
{
	public static bool TryParseSByte(string a, IFormatProvider b, out sbyte c)
	{
		return sbyte.TryParse(a, NumberStyles.Integer, b, out c);
	}
	public static bool TryParseSByte(ReadOnlySpan<byte> a, IFormatProvider b, out sbyte c)
	{
		return sbyte.TryParse(Encoding.UTF8.GetString(a.ToArray()), NumberStyles.Integer, b, out c);
	}
	public static bool TryParseSByte(ReadOnlySpan<char> a, out sbyte b)
	{
		return sbyte.TryParse(a, out b);
	}
	public static bool TryParseSByte(ReadOnlySpan<char> a, IFormatProvider b, out sbyte c)
	{
		return sbyte.TryParse(a.ToString(), NumberStyles.Integer, b, out c);
	}
	public static bool TryParseSByte(ReadOnlySpan<byte> a, NumberStyles b, IFormatProvider c, out sbyte d)
	{
		return sbyte.TryParse(Encoding.UTF8.GetString(a.ToArray()), b, c, out d);
	}
	public static bool TryParseSByte(ReadOnlySpan<byte> a, out sbyte b)
	{
		return sbyte.TryParse(Encoding.UTF8.GetString(a.ToArray()), out b);
	}
	public static bool TryParseSByte(ReadOnlySpan<char> a, NumberStyles b, IFormatProvider c, out sbyte d)
	{
		return sbyte.TryParse(a, b, c, out d);
	}
}
