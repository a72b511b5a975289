using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal static class ValueComparison {

    /// <summary>
    /// Null-safe equality. A shared reference, or two nulls, is equal at once. Otherwise the call
    /// goes to the non-null side, so x may be null when y is not. If y is null then x is non-null
    /// and decides against null itself.
    /// </summary>
    public static bool AreEquivalent<T>(T x, T y) where T : IEquatable<T> {
        if ((object) x != (object) y) // Referential equals.
            return y == null ? x.Equals(y) : y.Equals(x);
        return true;
    }

    /// <summary>
    /// Determines whether two sequences are equal by comparing the elements.
    /// </summary>
    /// <typeparam name="T">The type of the sequence elements.</typeparam>
    /// <param name="x">The first sequence to compare.</param>
    /// <param name="y">The second sequence to compare.</param>
    /// <returns><c>true</c> if the sequences are considered to be equal; <c>false</c> otherwise.</returns>
    public static bool SequenceEquals<T>(IList<T> x, IList<T> y) where T : IEquatable<T> {
        // The same list, or two null lists, is equal without walking the elements.
        if (x == y) // Referential equals.
            return true;

        if (x == null || y == null) // Null check.
            return false;

        // Different counts can never be equal. This check also keeps the indexed loop below within
        // range for y.
        if (x.Count != y.Count) // Count check.
            return false;

        // Elements are compared pairwise by position, so order matters: [1,2] and [2,1] differ.
        for (int i = 0; i < x.Count; i++) {
            if (!AreEquivalent(x[i], y[i]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Determines whether two double values are approximately equal.
    /// </summary>
    /// <param name="x">The first double value to compare.</param>
    /// <param name="y">The second double value to compare.</param>
    /// <param name="n">The allowed absolute difference.</param>
    /// <returns><c>true</c> if values are approximately equal; <c>false</c> otherwise.</returns>
    public static bool ApproxEquals(this double x, double y, double n) => x.CompareWithTolerance(y, n) == 0;

    /// <summary>
    /// Determines whether two double values are approximately equal.
    /// </summary>
    /// <param name="x">The first double value to compare.</param>
    /// <param name="y">The second double value to compare.</param>
    /// <param name="n">Number of decimal places.</param>
    /// <returns><c>true</c> if values are approximately equal; <c>false</c> otherwise.</returns>
    public static bool ApproxEquals(this double x, double y, int n) => x.CompareWithTolerance(y, n) == 0;

    /// <summary>
    /// Determines whether two double values are approximately equal.
    /// </summary>
    /// <param name="x">The first double value to compare.</param>
    /// <param name="y">The second double value to compare.</param>
    /// <returns><c>true</c> if values are approximately equal; <c>false</c> otherwise.</returns>
    public static bool ApproxEquals(this double x, double y) => x.CompareWithTolerance(y) == 0;

    /// <summary>
    /// Determines whether two nullable double values are approximately equal.
    /// </summary>
    /// <param name="x">The first nullable double value to compare.</param>
    /// <param name="y">The second nullable double value to compare.</param>
    /// <returns><c>true</c> if values are approximately equal; <c>false</c> otherwise.</returns>
    public static bool ApproxEquals(this double? x, double? y) => x != null ? (y != null && x.GetValueOrDefault().ApproxEquals(y.GetValueOrDefault())) : y == null;

    /// <summary>
    /// Compares two double values for approximate equality and returns an integer that indicates whether the first value precedes, follows, or occurs in the same position in the sort order as the second value.
    /// </summary>
    /// <param name="x">The first double value to compare.</param>
    /// <param name="y">The second double value to compare.</param>
    /// <param name="n">The allowed absolute difference.</param>
    /// <returns><c>0</c> if values are approximately equal; <c>-1</c> if <paramref name="x"/> precedes <paramref name="y"/>; <c>1</c> if <paramref name="x"/> follows <paramref name="y"/>.</returns>
    public static int CompareWithTolerance(this double x, double y, double n) {
        // The tolerance is absolute and inclusive at both ends. With n = 0.01, x = 1.005 and y =
        // 1.0 give d = 0.005, which yields 0. A negative n makes every nonzero d unequal. A NaN
        // input fails both tests and so reports 0 (equal).
        double d = x - y;
        return d < -n ? -1 : d > n ? 1 : 0;
    }

    /// <summary>
    /// Compares two double values for approximate equality and returns an integer that indicates whether the first value precedes, follows, or occurs in the same position in the sort order as the second value.
    /// </summary>
    /// <param name="x">The first double value to compare.</param>
    /// <param name="y">The second double value to compare.</param>
    /// <param name="n">Number of decimal places.</param>
    /// <returns><c>0</c> if values are approximately equal; <c>-1</c> if <paramref name="x"/> precedes <paramref name="y"/>; <c>1</c> if <paramref name="x"/> follows <paramref name="y"/>.</returns>
    public static int CompareWithTolerance(this double x, double y, int n) => x.CompareWithTolerance(y, Math.Pow(10, -n));

    /// <summary>
    /// Compares two double values for approximate equality and returns an integer that indicates whether the first value precedes, follows, or occurs in the same position in the sort order as the second value.
    /// </summary>
    /// <param name="x">The first double value to compare.</param>
    /// <param name="y">The second double value to compare.</param>
    /// <returns><c>0</c> if values are approximately equal; <c>-1</c> if <paramref name="x"/> precedes <paramref name="y"/>; <c>1</c> if <paramref name="x"/> follows <paramref name="y"/>.</returns>
    public static int CompareWithTolerance(this double x, double y) => x.CompareWithTolerance(y, 0.0000001 /* Like 'Epsilon = 1E-7'. */);

    /// <summary>
    /// Determines whether two collections are equal by comparing the elements.
    /// </summary>
    /// <typeparam name="T">The type of the collection elements.</typeparam>
    /// <param name="x">The first collection to compare.</param>
    /// <param name="y">The second collection to compare.</param>
    /// <returns><c>true</c> if the collections are considered to be equal; <c>false</c> otherwise.</returns>
    public static bool CollectionEquals<T>(this ICollection<T> x, ICollection<T> y)
        where T : class, IEquatable<T> => x == y || (x != null && y != null && x.ElementsEqual(y));

    private static bool ElementsEqual<T>(this ICollection<T> x, ICollection<T> y) where T : class, IEquatable<T> {
        // The counts are checked first so that the lock-step loop below only has to compare
        // values.
        if (x.Count != y.Count)
            return false;

        IEnumerator<T> enumX = x.GetEnumerator(), enumY = y.GetEnumerator();
        // The non-short-circuit & advances both enumerators on every pass, so they stay aligned.
        // Equal counts mean they end together. Order follows each collection's own enumeration, so
        // two sets holding the same items in a different order may compare unequal.
        while (enumX.MoveNext() & enumY.MoveNext()) {
            // Two null elements are equal, and a null facing a non-null element is unequal.
            if (!enumX.Current.ReferenceOrValueEquals(enumY.Current))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Determines whether two collections are equal by comparing the elements.
    /// </summary>
    /// <typeparam name="T">The type of the collection elements.</typeparam>
    /// <param name="x">The first collection to compare.</param>
    /// <param name="y">The second collection to compare.</param>
    /// <returns><c>true</c> if the collections are considered to be equal; <c>false</c> otherwise.</returns>
    public static bool ValueCollectionEquals<T>(this ICollection<T> x, ICollection<T> y)
        where T : struct, IEquatable<T> => x == y || (x != null && y != null && x.ValueElementsEqual(y));

    private static bool ValueElementsEqual<T>(this ICollection<T> x, ICollection<T> y) where T : struct, IEquatable<T> {
        if (x.Count != y.Count)
            return false;

        IEnumerator<T> enumX = x.GetEnumerator(), enumY = y.GetEnumerator();
        // Same lock-step walk as ElementsEqual, using value equality, since struct elements can't
        // be null.
        while (enumX.MoveNext() & enumY.MoveNext()) {
            if (!enumX.Current.Equals(enumY.Current))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the result of invoking an object method or a default value if the object is <c>null</c>.
    /// </summary>
    /// <typeparam name="TData">The type of the object.</typeparam>
    /// <typeparam name="TValue">The type of the method result.</typeparam>
    /// <param name="data">The object instance which method to invoke.</param>
    /// <param name="getter">The object method aka. getter.</param>
    /// <param name="defaultValue">Default value to return if the object is <c>null</c>.</param>
    /// <returns>The result of invoking an object method or a default value if the object is <c>null</c>.</returns>
    public static TValue ProjectOrDefault<TData, TValue>(TData data, Func<TData, TValue> getter, TValue defaultValue)
        => data == null ? defaultValue : getter(data);

    /// <summary>
    /// Invokes an object method. When <paramref name="deleteIfDefault"/> is set, the method is invoked only on an existing object which is deleted if it then holds the default value;
    /// otherwise the object is created if needed.
    /// </summary>
    /// <typeparam name="TData">The type of the object.</typeparam>
    /// <typeparam name="TValue">The type of the method argument.</typeparam>
    /// <param name="data">The reference to an object instance which method to invoke.</param>
    /// <param name="setter">The object method aka. setter.</param>
    /// <param name="value">The argument value for the specified method.</param>
    /// <param name="deleteIfDefault">Whether to skip a missing object and delete one that holds the default value.</param>
    public static void ApplyToInstance<TData, TValue>(ref TData data, Action<TData, TValue> setter, TValue value, bool deleteIfDefault)
        where TData : class, IResettable, new() {
        // In delete mode an absent object stays absent. The setter runs only on an existing
        // instance, and that instance is dropped when the reset check reports it as default
        // afterwards.
        if (deleteIfDefault) {
            if (data == null)
                return;

            setter(data, value);

            if (data.__nd39ed7d0c4626812cdbdf9b8())
                data = null;
        }
        else {
            // Otherwise a missing instance is created first, so the setter never receives null.
            if (data == null)
                data = new TData();
            setter(data, value);
        }
    }

    /// <summary>
    /// Invokes an object method. When <paramref name="deleteIfDefault"/> is set, the method is invoked only on an existing object which is deleted if it then holds the default value;
    /// otherwise the object is created if needed.
    /// </summary>
    /// <typeparam name="TData">The type of the object.</typeparam>
    /// <typeparam name="TValue">The type of the method argument.</typeparam>
    /// <param name="data">The object instance which method to invoke.</param>
    /// <param name="setter">The object method aka. setter.</param>
    /// <param name="value">The argument value for the specified method.</param>
    /// <param name="deleteIfDefault">Whether to skip a missing object and delete one that holds the default value.</param>
    /// <returns>The object instance or <c>null</c> if it was deleted or not present.</returns>
    public static TData ApplyToInstance<TData, TValue>(TData data, Action<TData, TValue> setter, TValue value, bool deleteIfDefault)
        where TData : class, IResettable, new() {
        // The by-value overload returns the possibly replaced or cleared reference, because the
        // caller's variable is not updated.
        ApplyToInstance(ref data, setter, value, deleteIfDefault);
        return data;
    }

    /// <summary>
    /// Serializes string literals of format <c>"name1", value1, "name2", value2, ...</c> into a format suitable for exceptions and logging.
    /// </summary>
    /// <param name="literals">String literals to serialize.</param>
    /// <returns>Serialized string literals into a format suitable for exceptions and logging.</returns>
    public static string FormatPairs(IList<object> literals) {
        StringBuilder sb = new StringBuilder();
        // Names sit at even indexes and values at odd ones. An odd count makes literals[i+1] throw
        // on the last name. A non-string at an even index throws on the cast.
        for (int i = 0; i < literals.Count; i += 2) {
            // Each pair is formatted with the invariant culture, so the output does not depend on
            // the thread's locale.
            sb.AppendFormat(CultureInfo.InvariantCulture, StringPool.GetString(-1530346958), (string) literals[i], FormatValue(literals[i+1], CultureInfo.InvariantCulture));
        }
        // Removes the 2-character separator left after the last pair. An empty input stays an
        // empty string.
        if (sb.Length > 0)
            sb.Length -= 2;

        return sb.ToString();
    }

    /// <summary>
    /// Serializes string literals of format <c>"name1", value1, "name2", value2, ...</c> into a format suitable for exceptions and logging.
    /// </summary>
    /// <param name="literals">String literals to serialize.</param>
    /// <returns>Serialized string literals into a format suitable for exceptions and logging.</returns>
    public static string FormatPairs(params object[] literals) => FormatPairs((IList<object>) literals);

    private static string FormatValue(object value, IFormatProvider provider) {
        // Convert.GetTypeCode returns Empty for null, so null values are handled by the first
        // case.
        switch(Convert.GetTypeCode(value)) {
            case TypeCode.Empty:
                return StringPool.GetString(-1530346916);
            case TypeCode.String:
                return StringPool.GetString(-1530293488) + (string) value + StringPool.GetString(-1530293488);
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return FormatScalar(value, StringPool.GetString(-1530346921), provider);
            case TypeCode.Object:
                StringBuilder sb = new StringBuilder();

                // Enumerables are formatted recursively inside brackets. Strings never reach this
                // point, since they match TypeCode.String.
                if (value is IEnumerable enumerable) {
                    sb.Append('[');
                    foreach (object v in enumerable) {
                        sb.Append(FormatValue(v, provider)).Append(StringPool.GetString(-1530270022));
                    }
                    // Length 1 means only '[' is present, so an empty sequence yields "[]".
                    // Otherwise the trailing 2-character separator is removed.
                    if (sb.Length > 1)
                        sb.Length -= 2;
                    sb.Append(']');
                } else {
                    sb.AppendFormat(provider, StringPool.GetString(-1530346897), value);
                }

                return sb.ToString();
        }

        // Other primitives (integers, bool, char, DateTime) use their default format with the
        // given provider.
        return FormatScalar(value, null, provider);
    }

    /// <summary>
    /// Converts an instance of a specified type into string representation using the provider for culture-specific information.
    /// </summary>
    /// <param name="value">Instance to convert into string representation.</param>
    /// <param name="format">The numeric format string.</param>
    /// <param name="provider">Object that supplies culture-specific formatting information.</param>
    /// <returns>String representation of value as specified by the format and provider values.</returns>
    private static string FormatScalar(object value, string format, IFormatProvider provider) =>
        value is IFormattable formattable ? formattable.ToString(format, provider)
        : value != null ? value.ToString() : null;

    /// <summary>
    /// A fixed absolute tolerance of 1e-9, tighter than the 1e-7 used by CompareWithTolerance. The
    /// bound is exclusive, and NaN is never equivalent, not even to itself.
    /// </summary>
    public static bool AreEquivalent(double x, double y) =>
        Math.Abs(x - y) < 0.000000001 /* 1e-9 */;

    /// <summary>
    /// Two nulls are equivalent. Null against a value is not.
    /// </summary>
    public static bool AreEquivalent(double? x, double? y) {
        if (x == null) {
            return y == null;
        }
        else {
            return y != null && AreEquivalent(x.Value, y.Value);
        }
    }

    /// <summary>
    /// Determines whether the specified float value is finite (zero, subnormal or normal; not infinite or NaN).
    /// </summary>
    /// <param name="v">A float value.</param>
    /// <returns><c>true</c> if its value is finite; <c>false</c> otherwise.</returns>
    public static bool IsFinite(this float v) => !(float.IsNaN(v) || float.IsInfinity(v) || float.IsNegativeInfinity(v));
}
