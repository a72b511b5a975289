/*
 * Char-separator overloads of string.Join: each turns the separator into a one-character string
 * and passes everything else through, so null and range handling is that of string.Join.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal static class StringJoiner
{
	public static string Join(char separator, string[] value)
	{
		return string.Join(new string(separator, 1), value);
	}

	public static string Join(char separator, object[] value)
	{
		return string.Join(new string(separator, 1), value);
	}

	public static string Join(char separator, string[] value, int startIndex, int count)
	{
		return string.Join(new string(separator, 1), value, startIndex, count);
	}

	public static string Join<T>(char separator, IEnumerable<T> values)
	{
		return string.Join<T>(new string(separator, 1), values);
	}
}
