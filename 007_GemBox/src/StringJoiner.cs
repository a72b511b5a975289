/*
 * Wraps string.Join for a single-character separator by turning it into a one-character string.
 * The overload with startIndex and count joins only that slice of the array.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class StringJoiner
{
	public static string Join(char separator, string[] values)
	{
		return string.Join(new string(new[] { separator }), values);
	}

	public static string Join(char separator, object[] values)
	{
		return string.Join(new string(new[] { separator }), values);
	}

	public static string Join(char separator, string[] values, int startIndex, int count)
	{
		return string.Join(new string(new[] { separator }), values, startIndex, count);
	}

	public static string Join<T>(char separator, IEnumerable<T> values)
	{
		return string.Join(new string(new[] { separator }), values);
	}
}
