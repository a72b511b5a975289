/// \ingroup csharp
static class Comparisons
{
	/// <summary>
	/// Equal when both are the same reference, which includes two nulls. Otherwise Equals is called
	/// on whichever argument is not null, so a null argument never has a method called on it. For
	/// value types ReferenceEquals compares two boxes and is false, and second == null is false, so
	/// second.Equals(first) decides.
	/// </summary>
	public static bool AreEqual<T>(T first, T second)
		where T : System.IEquatable<T>
	{
		return ReferenceEquals(first, second) ||
			(second == null ? first.Equals(second) : second.Equals(first));
	}

	/// <summary>
	/// Order matters: the lists are equal only with the same count and AreEqual true at every
	/// index, so [1, 2] and [2, 1] differ.
	/// </summary>
	public static bool AreListsEqual<T>(
		System.Collections.Generic.IList<T> first,
		System.Collections.Generic.IList<T> second)
		where T : System.IEquatable<T>
	{
		// Two nulls, or one list instance passed twice, count as equal. Exactly one null does not.
		if (ReferenceEquals(first, second))
		{
			return true;
		}
		else if (first == null || second == null)
		{
			return false;
		}

		if (first.Count != second.Count)
		{
			return false;
		}

		for (var i = 0; i < first.Count; i++)
		{
			if (!AreEqual(first[i], second[i]))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Every NearlyEquals overload reduces to CompareWithTolerance returning 0.
	/// </summary>
	public static bool NearlyEquals(this double value, double other, double tolerance) => CompareWithTolerance(value, other, tolerance) == 0;
	public static bool NearlyEquals(this double value, double other, int digits) => CompareWithTolerance(value, other, digits) == 0;
	public static bool NearlyEquals(this double value, double other) => CompareWithTolerance(value, other) == 0;
	/// <summary>
	/// Two nulls are equal and one null against a value is not. Two values are compared with the
	/// default tolerance of 1e-07.
	/// </summary>
	public static bool NearlyEquals(this double? value, double? other) => value != null ? other != null && NearlyEquals(value.GetValueOrDefault(), other.GetValueOrDefault()) : other == null;

	/// <summary>
	/// Three-way comparison in which a difference within tolerance, boundary included, counts as
	/// equal. With tolerance 0.001, value 1.0005 against 1.0 gives a difference of 0.0005 and
	/// returns 0, while 1.002 gives 0.002 and returns 1. A non-negative tolerance is expected.
	/// </summary>
	public static int CompareWithTolerance(this double value, double other, double tolerance)
	{
		var difference = value - other;

		if (difference < -tolerance)
		{
			return -1;
		}
		else if (difference > tolerance)
		{
			return 1;
		}

		return 0;
	}
	/// <summary>
	/// digits becomes the tolerance 10^-digits, so digits 3 means 0.001.
	/// </summary>
	public static int CompareWithTolerance(this double value, double other, int digits) => CompareWithTolerance(value, other, System.Math.Pow(10, -digits));
	public static int CompareWithTolerance(this double value, double other) => CompareWithTolerance(value, other, 1e-07);

	/// <summary>
	/// Elements are compared pairwise in enumeration order, so the result follows each collection's
	/// iteration order. Null elements are passed to EqualsSafe.
	/// </summary>
	public static bool AreCollectionsEqual<T>(this System.Collections.Generic.ICollection<T> first, System.Collections.Generic.ICollection<T> second)
		where T : class, System.IEquatable<T>
	{
		return
			ReferenceEquals(first, second) ||
			(first != null && second != null && AreCollectionsEqualCore(first, second));
	}
	static bool AreCollectionsEqualCore<T>(this System.Collections.Generic.ICollection<T> first, System.Collections.Generic.ICollection<T> second)
		where T : class, System.IEquatable<T>
	{
		if (first.Count != second.Count)
		{
			return false;
		}

		var firstEnumerator = first.GetEnumerator();
		var secondEnumerator = second.GetEnumerator();

		// The non-short-circuit & advances both enumerators on every pass. Since the counts match,
		// both run out on the same pass.
		while (firstEnumerator.MoveNext() & secondEnumerator.MoveNext())
		{
			if (!EqualityExtensions.EqualsSafe(firstEnumerator.Current, secondEnumerator.Current))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Same contract as AreCollectionsEqual, but for value-type elements, compared with their own
	/// Equals.
	/// </summary>
	public static bool AreValueCollectionsEqual<T>(this System.Collections.Generic.ICollection<T> first, System.Collections.Generic.ICollection<T> second)
		where T : struct, System.IEquatable<T>
	{
		return
			ReferenceEquals(first, second) ||
			(first != null && second != null && AreValueCollectionsEqualCore(first, second));
	}
	static bool AreValueCollectionsEqualCore<T>(this System.Collections.Generic.ICollection<T> first, System.Collections.Generic.ICollection<T> second)
		where T : struct, System.IEquatable<T>
	{
		if (first.Count != second.Count)
		{
			return false;
		}

		// Both enumerators are disposed on every exit, including the early false return.
		using var firstEnumerator = first.GetEnumerator();
		using var secondEnumerator = second.GetEnumerator();

		while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
		{
			if (!firstEnumerator.Current.Equals(secondEnumerator.Current))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// selector runs only for non-null data; otherwise defaultValue is returned unchanged.
	/// </summary>
	public static TValue GetOrDefault<TData, TValue>(
		TData data,
		System.Func<TData, TValue> selector,
		TValue defaultValue)
	{
		return data == null ? defaultValue : selector(data);
	}

	/// <summary>
	/// Adding creates a TData on demand before action runs. Removing runs action on the existing
	/// object and then clears the reference if IsSupported() reports true afterwards. Removing when
	/// data is null does nothing and creates nothing.
	/// </summary>
	public static void Apply<TData, TValue>(
		ref TData data,
		System.Action<TData, TValue> action,
		TValue value,
		bool removing)
		where TData : class, IFlagProvider, new()
	{
		if (removing)
		{
			if (data == null)
				return;

			action(data, value);

			if (data.IsSupported())
				data = null;
		}
		else
		{
			if (data == null)
				data = new TData();

			action(data, value);
		}
	}

	/// <summary>
	/// Behaves like the ref overload but returns the resulting reference, which may be a new
	/// object, the same one or null.
	/// </summary>
	public static TData Apply<TData, TValue>(
		TData data,
		System.Action<TData, TValue> action,
		TValue value,
		bool removing)
		where TData : class, IFlagProvider, new()
	{
		Apply(ref data, action, value, removing);
		return data;
	}

	/// <summary>
	/// pairs alternates key and value: each even index holds a string key and the next index its
	/// value, so an even count is expected. Values are formatted with the invariant culture.
	/// </summary>
	public static string FormatPairs(System.Collections.Generic.IList<object> pairs)
	{
		var builder = new System.Text.StringBuilder();

		for (var i = 0; i < pairs.Count; i += 2)
		{
			builder.AppendFormat(
				System.Globalization.CultureInfo.InvariantCulture,
				ResourceStrings.ResolveString(1898114011),
				(string)pairs[i],
				FormatValue(pairs[i + 1], System.Globalization.CultureInfo.InvariantCulture));
		}

		// Two characters are cut from the end of the text appended for the last pair. This is
		// skipped when nothing was written, so an empty list gives an empty string.
		if (builder.Length > 0)
		{
			builder.Length -= 2;
		}

		return builder.ToString();
	}
	public static string FormatPairs(object[] pairs) => FormatPairs((System.Collections.Generic.IList<object>)pairs);

	/// <summary>
	/// The type code selects the text. Null gives TypeCode.Empty. A string is enclosed on both
	/// sides by the same resource text. Float, double and decimal share one format string, and
	/// other primitives use their default formatting.
	/// </summary>
	static string FormatValue(object value, System.IFormatProvider provider)
	{
		switch (System.Convert.GetTypeCode(value))
		{
			case System.TypeCode.Empty:
				return ResourceStrings.ResolveString(1898330677);
			case System.TypeCode.String:
				return ResourceStrings.ResolveString(1898345879) + (string)value + ResourceStrings.ResolveString(1898345879);
			case System.TypeCode.Single:
			case System.TypeCode.Double:
			case System.TypeCode.Decimal:
				return ToText(value, ResourceStrings.ResolveString(1898417161), provider);
			case System.TypeCode.Object:
				var builder = new System.Text.StringBuilder();

				// Strings never reach this branch because they report TypeCode.String. Only other
				// enumerables print as a bracketed list, with each item formatted recursively.
				if (value is System.Collections.IEnumerable items)
				{
					builder.Append('[');

					foreach (var item in items)
					{
						builder.Append(FormatValue(item, provider)).Append(ResourceStrings.ResolveString(1898437567));
					}

					// A length above 1 means at least one item followed the '['. Removing two
					// characters drops the separator after the last item, so an empty sequence
					// prints as "[]".
					if (builder.Length > 1)
					{
						builder.Length -= 2;
					}

					builder.Append(']');
				}
				else
				{
					builder.AppendFormat(provider, ResourceStrings.ResolveString(1898113989), value);
				}

				return builder.ToString();
			default:
				return ToText(value, null, provider);
		}
	}
	/// <summary>
	/// IFormattable values honour format and provider. Other values use plain ToString, and null
	/// yields null.
	/// </summary>
	static string ToText(object value, string format, System.IFormatProvider provider)
	{
		return
			value is System.IFormattable formattable ? formattable.ToString(format, provider) :
			value != null ? value.ToString() :
			null;
	}
	/// <summary>
	/// Uses an absolute tolerance of 1e-09, stricter than the 1e-07 default of NearlyEquals. The
	/// boundary is exclusive: a difference of exactly 1e-09 is unequal.
	/// </summary>
	public static bool AreEqual(double first, double second)
	{
		var difference = System.Math.Abs(first - second);
		return difference < 1e-09;
	}

	public static bool AreEqual(double? first, double? second)
	{
		// Two nulls are equal. A null against a value is not.
		if (first == null)
		{
			return second == null;
		}
		else if (second == null)
		{
			return false;
		}

		var firstValue = first.Value;
		var secondValue = second.Value;

		return AreEqual(firstValue, secondValue);
	}

	public static bool IsFinite(this float value)
	{
		return !float.IsNaN(value) && !float.IsInfinity(value) && !float.IsNegativeInfinity(value);
	}
}
