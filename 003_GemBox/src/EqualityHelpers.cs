/*
 * Static helpers for null-tolerant equality of values and collections, tolerance-based comparison
 * of doubles, creating or dropping optional objects in place, and invariant-culture formatting of
 * name/value lists. Every CompareApprox and IsApproxEqual overload ends in the tolerance form of
 * CompareApprox. FormatPairs hands each value to FormatValue, which calls itself for the items of
 * nested enumerables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal static class EqualityHelpers
{
    /// <summary>
    /// Returns true for the same reference or for two nulls. Otherwise Equals is called on the
    /// non-null side, with second tried first. For value types the two boxed copies are always
    /// different objects, so the check falls through to Equals.
    /// </summary>
    public static bool EqualsOrBothNull<T>(T first, T second) where T : IEquatable<T>
    {
        if ((object)first == (object)second)
            return true;

        if ((object)second != null)
            return second.Equals(first);

        return first.Equals(second);
    }

    /// <summary>
    /// The same instance counts as equal and a single null as unequal. Otherwise the counts must
    /// match, and the elements are compared by index with EqualsOrBothNull, stopping at the first
    /// mismatch.
    /// </summary>
    public static bool SequenceEqual<T>(IList<T> first, IList<T> second) where T : IEquatable<T>
    {
        if (ReferenceEquals(first, second))
            return true;

        if (first == null || second == null)
            return false;

        if (first.Count != second.Count)
            return false;

        for (int i = 0; i < first.Count; i++)
        {
            if (!EqualsOrBothNull(first[i], second[i]))
                return false;
        }

        return true;
    }

    public static bool IsApproxEqual(this double first, double second, double tolerance)
    {
        return CompareApprox(first, second, tolerance) == 0;
    }

    public static bool IsApproxEqual(this double first, double second, int digits)
    {
        return CompareApprox(first, second, digits) == 0;
    }

    public static bool IsApproxEqual(this double first, double second)
    {
        return CompareApprox(first, second) == 0;
    }

    /// <summary>
    /// Two nulls count as equal, and a null against a value does not. Two values are compared with
    /// the default 1e-07 tolerance.
    /// </summary>
    public static bool IsApproxEqual(this double? first, double? second)
    {
        if (first.HasValue)
            return second.HasValue && IsApproxEqual(first.Value, second.Value);

        return !second.HasValue;
    }

    /// <summary>
    /// Returns 0 when the difference lies within plus or minus tolerance, bounds included. For
    /// example, 1.0 against 1.1 with tolerance 1e-07 gives a difference of -0.1, which is below
    /// -1e-07, so the result is -1.
    /// </summary>
    public static int CompareApprox(this double first, double second, double tolerance)
    {
        double difference = first - second;
        if (difference < -tolerance)
            return -1;
        if (difference > tolerance)
            return 1;
        return 0;
    }

    public static int CompareApprox(this double first, double second, int digits)
    {
        // digits becomes a tolerance of 10^-digits; for example, digits 3 treats differences up to
        // 0.001 as equal.
        return CompareApprox(first, second, Math.Pow(10d, -digits));
    }

    public static int CompareApprox(this double first, double second)
    {
        return CompareApprox(first, second, 1e-07);
    }

    public static bool ContentEquals<T>(this ICollection<T> first, ICollection<T> second) where T : class, IEquatable<T>
    {
        return ReferenceEquals(first, second) || first != null && second != null && ContentEqualsCore(first, second);
    }

    /// <summary>
    /// Counts are compared first, then both enumerators move together and items are compared by
    /// position with SafeEquals. Order therefore matters, so the same items in a different order
    /// compare unequal.
    /// </summary>
    private static bool ContentEqualsCore<T>(this ICollection<T> first, ICollection<T> second) where T : class, IEquatable<T>
    {
        if (first.Count != second.Count)
            return false;

        IEnumerator<T> firstEnumerator = first.GetEnumerator();
        IEnumerator<T> secondEnumerator = second.GetEnumerator();
        // The non-short-circuit & advances both enumerators on every pass, keeping them in step.
        while (firstEnumerator.MoveNext() & secondEnumerator.MoveNext())
        {
            if (!HashCodeExtensions.SafeEquals(firstEnumerator.Current, secondEnumerator.Current))
                return false;
        }

        return true;
    }

    public static bool ContentEqualsValue<T>(this ICollection<T> first, ICollection<T> second) where T : struct, IEquatable<T>
    {
        return ReferenceEquals(first, second) || first != null && second != null && ContentEqualsValueCore(first, second);
    }

    /// <summary>
    /// Same lockstep walk as ContentEqualsCore, but it calls the struct's own Equals, so no null
    /// handling is needed.
    /// </summary>
    private static bool ContentEqualsValueCore<T>(this ICollection<T> first, ICollection<T> second) where T : struct, IEquatable<T>
    {
        if (first.Count != second.Count)
            return false;

        IEnumerator<T> firstEnumerator = first.GetEnumerator();
        IEnumerator<T> secondEnumerator = second.GetEnumerator();
        while (firstEnumerator.MoveNext() & secondEnumerator.MoveNext())
        {
            if (!firstEnumerator.Current.Equals(secondEnumerator.Current))
                return false;
        }

        return true;
    }

    public static TValue ValueOr<TData, TValue>(TData data, Func<TData, TValue> selector, TValue fallback)
    {
        // A null data value returns fallback without calling selector; for a non-nullable value
        // type the boxed data is never null, so selector always runs.
        if ((object)data == null)
            return fallback;

        return selector(data);
    }

    /// <summary>
    /// With removeWhenEmpty, a null target stays null, and an updated target that then reports
    /// IsEmpty is replaced by null. Without it, a null target is created first, so the update
    /// always runs.
    /// </summary>
    public static void ApplyUpdate<TData, TValue>(ref TData target, Action<TData, TValue> update, TValue value, bool removeWhenEmpty) where TData : class, IEmptyCheck, new()
    {
        if (removeWhenEmpty)
        {
            if (target == null)
                return;

            update(target, value);
            if (target.IsEmpty())
                target = null;
        }
        else
        {
            if (target == null)
                target = new TData();

            update(target, value);
        }
    }

    /// <summary>
    /// Returns the target after the update: possibly newly created, possibly set to null.
    /// </summary>
    public static TData ApplyUpdate<TData, TValue>(TData target, Action<TData, TValue> update, TValue value, bool removeWhenEmpty) where TData : class, IEmptyCheck, new()
    {
        ApplyUpdate(ref target, update, value, removeWhenEmpty);
        return target;
    }

    /// <summary>
    /// pairs holds alternating entries of string name and value, so the count must be even, or
    /// pairs[i + 1] goes out of range. Once any pair has been written, the final two characters are
    /// cut off.
    /// </summary>
    public static string FormatPairs(IList<object> pairs)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < pairs.Count; i += 2)
            builder.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535535210), (string)pairs[i], FormatValue(pairs[i + 1], CultureInfo.InvariantCulture));

        if (builder.Length > 0)
            builder.Length -= 2;

        return builder.ToString();
    }

    public static string FormatPairs(object[] pairs)
    {
        return FormatPairs((IList<object>)pairs);
    }

    private static string FormatValue(object value, IFormatProvider provider)
    {
        // Null maps to TypeCode.Empty and a fixed label. Strings are wrapped in the same label on
        // both sides. Floating and decimal values use a label format string. Other primitive types
        // are formatted with no format string.
        switch (Convert.GetTypeCode(value))
        {
            case TypeCode.Empty:
                return StringTable.GetLabel(-535649525);

            case TypeCode.String:
                return StringTable.GetLabel(-535720286) + (string)value + StringTable.GetLabel(-535720286);

            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return Format2(value, StringTable.GetLabel(-535600478), provider);

            case TypeCode.Object:
                StringBuilder builder = new StringBuilder();
                // Enumerables, strings aside since they took the String case, become a bracketed
                // list of recursively formatted items. Any other object is formatted through a
                // label template.
                System.Collections.IEnumerable items = value as System.Collections.IEnumerable;
                if (items != null)
                {
                    builder.Append('[');
                    foreach (object item in items)
                        builder.Append(FormatValue(item, provider)).Append(StringTable.GetLabel(-535621664));

                    // A length above 1 means at least one item followed the opening bracket, so
                    // the last two characters are removed before the bracket is closed.
                    if (builder.Length > 1)
                        builder.Length -= 2;

                    builder.Append(']');
                }
                else
                {
                    builder.AppendFormat(provider, StringTable.GetLabel(-535535176), value);
                }
                return builder.ToString();

            default:
                return Format2(value, null, provider);
        }
    }

    private static string Format2(object value, string format, IFormatProvider provider)
    {
        // IFormattable values use the given format and provider. Other values fall back to
        // ToString, and null returns null.
        IFormattable formattable = value as IFormattable;
        if (formattable == null)
        {
            if (value == null)
                return null;

            return value.ToString();
        }

        return formattable.ToString(format, provider);
    }

    public static bool NearlyEqual(double first, double second)
    {
        // Uses a strict absolute limit of 1e-09, tighter than the 1e-07 default of CompareApprox.
        return Math.Abs(first - second) < 1e-09;
    }

    public static bool NearlyEqual(double? first, double? second)
    {
        if (!first.HasValue)
            return !second.HasValue;

        if (!second.HasValue)
            return false;

        return NearlyEqual(first.Value, second.Value);
    }

    public static bool IsFinite(this float value)
    {
        // Returns false for NaN and for either infinity.
        return !float.IsNaN(value) && !float.IsInfinity(value) && !float.IsNegativeInfinity(value);
    }
}
