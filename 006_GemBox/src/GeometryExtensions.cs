#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>Provides helper methods for comparisons and formatting.</summary>
internal static class GeometryExtensions
{
	/// <summary>Evaluates the equality of arguments.</summary>
	/// <typeparam name="T">The equatable type.</typeparam>
	/// <param name="a">The first argument.</param>
	/// <param name="b">The second argument.</param>
	/// <returns><c>true</c> if both arguments are equal, <c>false</c> otherwise.</returns>
	public static bool AreEqual<T>(T a, T b)
		where T : IEquatable<T>
	{
		// When b is non-null, b.Equals is called; otherwise a.Equals is used, so a null a with a
		// non-null b never dereferences a.
		if (!ReferenceEquals(a, b))
			return b != null ? b.Equals(a) : a.Equals(b);
		return true;
	}

	/// <summary>Compares two lists for equality.</summary>
	/// <typeparam name="T">The equatable type.</typeparam>
	/// <param name="lhs">The left-hand side list.</param>
	/// <param name="rhs">The right-hand side list.</param>
	/// <returns><c>true</c> if both arguments contain the same elements, in the same order, otherwise <c>false</c>.</returns>
	public static bool SequenceEqual<T>(IList<T>? lhs, IList<T>? rhs)
		where T : IEquatable<T>
	{
		// The == here compares references, so the same list or two nulls match.
		if (lhs == rhs)
			return true;
		if (lhs is null || rhs is null)
			return false;
		if (lhs.Count != rhs.Count)
			return false;

		for (var i = 0; i < lhs.Count; i++)
		{
			if (!AreEqual(
				lhs[i],
				rhs[i]
			))
				return false;
		}

		return true;
	}

	/// <summary>Tests whether the difference of <paramref name="a"/> and <paramref name="b"/> is within <paramref name="epsilon"/>.</summary>
	public static bool IsWithin(this double a, double b, double epsilon) =>
		a.Compare(b, epsilon) == 0;

	/// <summary>Tests whether <paramref name="a"/> and <paramref name="b"/> are equal to the given number of decimal digits.</summary>
	public static bool IsWithin(this double a, double b, int decimalDigitsCount) =>
		a.Compare(b, decimalDigitsCount) == 0;

	/// <summary>Tests whether <paramref name="a"/> and <paramref name="b"/> are equal, using 0.0000001 as epsilon.</summary>
	public static bool IsNear(this double a, double b) =>
		a.Compare(b) == 0;

	/// <summary>Tests whether <paramref name="a"/> and <paramref name="b"/> are equal, using 0.0000001 as epsilon.</summary>
	/// <remarks>Two missing values are equal; a missing and a present value are not.</remarks>
	public static bool IsNear(this double? a, double? b)
	{
		if (a.HasValue)
			return b.HasValue && IsNear(a.Value, b.Value);
		return !b.HasValue;
	}

	/// <summary>
	/// Compares <paramref name="a"/> with <paramref name="b"/>, treating differences up to <paramref name="epsilon"/> as equal.
	/// </summary>
	/// <param name="a">The first value to compare.</param>
	/// <param name="b">The second value to compare.</param>
	/// <param name="epsilon">The difference, under which the values are considered to be equal.</param>
	/// <returns>
	/// <c>0</c>, if the values are equal within <paramref name="epsilon"/>; <c>-1</c>, if <paramref name="a"/>
	/// is smaller; <c>1</c>, if <paramref name="a"/> is greater.
	/// </returns>
	public static int Compare(this double a, double b, double epsilon)
	{
		// The difference is absolute, not scaled by magnitude, despite the name.
		var relativeDifference = a - b;
		// NaN fails both tests and so compares equal to everything.
		if (relativeDifference < -epsilon)
			return -1;
		if (relativeDifference > epsilon)
			return 1;
		return 0;
	}

	/// <summary>
	/// Compares <paramref name="a"/> with <paramref name="b"/> to the given number of decimal digits.
	/// </summary>
	/// <param name="a">The first value to compare.</param>
	/// <param name="b">The second value to compare.</param>
	/// <param name="decimalDigitsCount">The number of decimal digits that are compared.</param>
	/// <returns><c>0</c>, <c>-1</c> or <c>1</c>, as for the epsilon overload.</returns>
	public static int Compare(this double a, double b, int decimalDigitsCount) =>
		a.Compare(b, Math.Pow(10D, -decimalDigitsCount));

	/// <summary>
	/// Compares <paramref name="a"/> with <paramref name="b"/>, using 0.0000001 as epsilon.
	/// </summary>
	/// <param name="a">The first value to compare.</param>
	/// <param name="b">The second value to compare.</param>
	/// <returns><c>0</c>, <c>-1</c> or <c>1</c>, as for the epsilon overload.</returns>
	public static int Compare(this double a, double b) =>
		a.Compare(b, 1e-07);

	/// <summary>
	/// Tests whether collections <paramref name="a"/> and <paramref name="b"/> contain equal elements in the same order.
	/// </summary>
	/// <typeparam name="T">A class, implementing <see cref="IEquatable{T}"/>.</typeparam>
	/// <param name="a">The first collection to compare.</param>
	/// <param name="b">The second collection to compare.</param>
	/// <returns><c>true</c>, if <paramref name="a"/> is equal to <paramref name="b"/>, <c>false</c> otherwise.</returns>
	public static bool ContentEquals<T>(this ICollection<T>? a, ICollection<T>? b)
		where T : class, IEquatable<T> =>
		ReferenceEquals(a, b) ||
		(!(a is null || b is null) && a.ContentEqualsCore(b));

	private static bool ContentEqualsCore<T>(this ICollection<T> a, ICollection<T> b)
		where T : class, IEquatable<T>
	{
		if (a.Count != b.Count)
			return false;
		var enumerator1 = a.GetEnumerator();
		var enumerator2 = b.GetEnumerator();
		// The non-short-circuit & advances both enumerators on every pass; counts already match.
		while (enumerator1.MoveNext() & enumerator2.MoveNext())
		{
			// Elements are compared through SafeEquals, so null elements can appear.
			if (!HashExtensions.SafeEquals(
				enumerator1.Current,
				enumerator2.Current
			))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Tests whether collections <paramref name="a"/> and <paramref name="b"/> contain equal elements in the same order.
	/// </summary>
	/// <typeparam name="T">A value type, implementing <see cref="IEquatable{T}"/>.</typeparam>
	/// <param name="a">The first collection to compare.</param>
	/// <param name="b">The second collection to compare.</param>
	/// <returns><c>true</c>, if <paramref name="a"/> is equal to <paramref name="b"/>, <c>false</c> otherwise.</returns>
	public static bool ValueContentEquals<T>(this ICollection<T>? a, ICollection<T>? b)
		where T : struct, IEquatable<T> =>
		ReferenceEquals(a, b) ||
		(!(a is null || b is null) && a.ValueContentEqualsCore(b));

	private static bool ValueContentEqualsCore<T>(this ICollection<T> a, ICollection<T> b)
		where T : struct, IEquatable<T>
	{
		if (a.Count != b.Count)
			return false;
		var enumerator1 = a.GetEnumerator();
		var enumerator2 = b.GetEnumerator();
		while (enumerator1.MoveNext() & enumerator2.MoveNext())
		{
			// Value types are compared without boxing, through IEquatable.
			if (!enumerator1.Current.Equals(enumerator2.Current))
				return false;
		}
		return true;
	}

	/// <summary>Gets a value from the data object, or the default value if there is none.</summary>
	/// <typeparam name="TData">The type of data object.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	/// <param name="a">The data object.</param>
	/// <param name="b">The delegate to get the desired value.</param>
	/// <param name="c">The default value.</param>
	/// <returns>The value, or <paramref name="c"/> when <paramref name="a"/> is <see langword="null"/>.</returns>
	public static TValue GetValueOr<TData, TValue>(TData a, Func<TData, TValue> b, TValue c) => a is null ? c : b(a);

	/// <summary>Sets a value on the data object.</summary>
	/// <typeparam name="TData">The type of data object.</typeparam>
	/// <typeparam name="TValue">The type of the value to set.</typeparam>
	/// <param name="a">The data object to set.</param>
	/// <param name="b">The delegate to set the value with.</param>
	/// <param name="c">The value to set.</param>
	/// <param name="d">
	/// <see langword="true"/>, if the data object is only updated when it exists and is dropped when it becomes
	/// irrelevant; <see langword="false"/>, if it is created when missing.
	/// </param>
	public static void Apply<TData, TValue>(ref TData a, Action<TData, TValue> b, TValue c, bool d)
		where TData : class, fxi, new()
	{
		if (d)
		{
			// In update-only mode a missing object stays missing.
			if (a is null)
				return;
			b(a, c);
			// An object that reports itself irrelevant after the update is set to null.
			if (a.__n53388879f4e8448bbcb9e663())
			{
				a = null!;
				return;
			}
			return;
		}

		if (a is null) a = new TData();
		b(a, c);
	}

	/// <summary>Sets a value on the data object.</summary>
	/// <typeparam name="TData">The type of data object.</typeparam>
	/// <typeparam name="TValue">The type of the value to set.</typeparam>
	/// <param name="a">The data object to set.</param>
	/// <param name="b">The delegate to set the value with.</param>
	/// <param name="c">The value to set.</param>
	/// <param name="d">
	/// <see langword="true"/>, if the data object is only updated when it exists and is dropped when it becomes
	/// irrelevant; <see langword="false"/>, if it is created when missing.
	/// </param>
	/// <returns>The resulting data object.</returns>
	public static TData Apply<TData, TValue>(TData a, Action<TData, TValue> b, TValue c, bool d)
		where TData : class, fxi, new()
	{
		Apply(ref a, b, c, d);
		return a;
	}

	/// <summary>Formats a list of name and value pairs.</summary>
	/// <param name="values">The names and values, alternating.</param>
	/// <returns>The formatted text.</returns>
	public static string FormatPairs(IList<object> values)
	{
		var builder = new StringBuilder();

		// Names sit at even indexes and values at odd ones; an odd count throws on the final i +
		// 1.
		for (var i = 0; i < values.Count; i += 2)
		{
			// Each name must be a string, or the cast throws.
			builder.AppendFormat(
				CultureInfo.InvariantCulture,
				"{0} = {1}, ",
				(string)values[i],
				ToDebugString(values[i + 1], CultureInfo.InvariantCulture)
			);
		}

		// Removes the trailing ", " after the last pair.
		if (builder.Length > 0)
			builder.Length -= 2;

		return builder.ToString();
	}

	/// <summary>Formats a list of name and value pairs.</summary>
	/// <param name="values">The names and values, alternating.</param>
	/// <returns>The formatted text.</returns>
	public static string FormatPairs(object[] values) =>
		FormatPairs((IList<object>) values);

	/// <summary>Converts given object to string.</summary>
	/// <param name="source">The object to convert to string.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information.</param>
	/// <returns>The <see cref="string"/> representation of <paramref name="source"/>.</returns>
	private static string? ToDebugString(object? source, IFormatProvider provider)
	{
		switch (Convert.GetTypeCode(source))
		{
			default:
				// Other primitives use their default format with the invariant culture.
				return ToDebugString(source, null, provider);

			case TypeCode.Empty:
				return "null";

			case TypeCode.String:
				return '"' + (string)source! + '"';

			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
				// Keeps at least two decimals and up to eight: 1.5 gives 1.50.
				return ToDebugString(source, "#0.00######", provider);

			case TypeCode.Object:
				var builder = new StringBuilder();
				// Collections are expanded one item at a time in brackets; an empty collection
				// gives [].
				if (source is IEnumerable enumarable)
				{
					builder.Append('[');
					foreach (var item in enumarable)
						builder.Append(ToDebugString(item, provider)).Append(", ");
					// Only strips the separator when at least one item was appended after '['.
					if (builder.Length > 1) builder.Length -= 2;
					builder.Append(']');
				}
				else
					builder.AppendFormat(provider, "{0}", source);
				return builder.ToString();
		}
	}

	/// <summary>Returns a <see cref="string"/> representation of <paramref name="source"/>.</summary>
	/// <param name="source">The <see cref="object"/> to convert to string.</param>
	/// <param name="format">A format string.</param>
	/// <param name="provider">An object that supplies culture-specific formatting information.</param>
	/// <returns>The <see cref="string"/> representation of <paramref name="source"/>.</returns>
	private static string? ToDebugString(object? source, string? format, IFormatProvider provider)
	{
		if (!(source is IFormattable formattable))
		{
			if (source is null) return null;
			return source.ToString();
		}

		return formattable.ToString(format, provider);
	}

	/// <summary>Compares two numbers for equality.</summary>
	/// <param name="a">The first number to compare.</param>
	/// <param name="b">The second number to compare.</param>
	/// <returns><c>true</c> if both arguments are equal, <c>false</c> otherwise.</returns>
	public static bool AreClose(double a, double b) => Math.Abs(a - b) < 0.000000001;

	/// <summary>Compares two numbers for equality.</summary>
	/// <param name="a">The first number to compare.</param>
	/// <param name="b">The second number to compare.</param>
	/// <returns><c>true</c> if both arguments are equal, <c>false</c> otherwise.</returns>
	public static bool AreClose(double? a, double? b)
	{
		// Two nulls are close; a null and a value never are.
		if (a is null) return b is null;
		if (b is null) return false;
		return AreClose(a.Value, b.Value);
	}
	/// <summary>Determines whether a float is neither NaN nor infinite.</summary>
	/// <param name="f">Float value to evaluate.</param>
	/// <returns><c>true</c> if the float is a finite number, <c>false</c> otherwise.</returns>
	public static bool IsFinite(this float f) =>
		!(float.IsNaN(f) || float.IsInfinity(f) || float.IsNegativeInfinity(f));
}
