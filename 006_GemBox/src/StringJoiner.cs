/*
 * Joins values with a single-character separator by turning the char into a one-character string
 * and passing it to string.Join. The overloads cover string and object arrays, an array range, and
 * any sequence.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

#nullable enable

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class StringJoiner
{

	public static string Join(char separator, string[] values) =>
		string.Join(new string(separator, 1), values);

	public static string Join(char separator, object[] values) =>
		string.Join(new string(separator, 1), values);

	public static string Join(char separator, string[] values, int startIndex, int count) =>
		string.Join(new string(separator, 1), values, startIndex, count);

	public static string Join<T>(char separator, IEnumerable<T> values) =>
		string.Join<T>(new string(separator, 1), values);

}
