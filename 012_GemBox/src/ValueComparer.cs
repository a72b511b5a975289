/*
 * Equality, tolerance and formatting helpers. Values are compared by reference first and then with
 * IEquatable, lists and collections element by element, and doubles within an absolute tolerance.
 * UpdateInPlace creates or clears an object around a setter. JoinPairs renders alternating keys
 * and values as text with the invariant culture, recursing into nested enumerables.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal static class ValueComparer
{
  public static bool AreEqual<T>(T a, T b) where T : IEquatable<T>
  {
    // Equals is called on whichever argument is not null, so when a is null and b is not,
    // b.Equals(a) runs; when both are null the reference check already returned true.
    if (!ReferenceEquals((object) a, (object) b))
      return ReferenceEquals((object) b, (object) null) ? a.Equals(b) : b.Equals(a);
    return true;
  }

  public static bool AreListsEqual<T>(IList<T> a, IList<T> b) where T : IEquatable<T>
  {
    if (a == b)
      return true;
    // Lists of different lengths or with exactly one null are unequal before any element is read.
    if (a == null || b == null || a.Count != b.Count)
      return false;
    for (int index = 0; index < a.Count; ++index)
    {
      if (!ValueComparer.AreEqual<T>(a[index], b[index]))
        return false;
    }
    return true;
  }

  public static bool IsApproximately(this double a, double b, double range) => ValueComparer.CompareTo(a, b, range) == 0;

  public static bool IsApproximately(this double a, double b, int places) => ValueComparer.CompareTo(a, b, places) == 0;

  public static bool IsApproximately(this double a, double b) => ValueComparer.CompareTo(a, b) == 0;

  /// <summary>
  /// Two nulls are equal, one null is not equal to a value, and two values use the default 1e-7
  /// tolerance.
  /// </summary>
  public static bool IsApproximately(this double? a, double? b)
  {
    double? nullable1 = a;
    double? nullable2;
    if (nullable1.HasValue)
    {
      nullable2 = b;
      if (nullable2.HasValue)
        return ValueComparer.IsApproximately(nullable1.GetValueOrDefault(), nullable2.GetValueOrDefault());
    }
    else
    {
      nullable2 = b;
      if (!nullable2.HasValue)
        return true;
    }
    return false;
  }

  /// <summary>
  /// The tolerance is absolute and inclusive: a = 1.0, b = 1.05, range 0.1 gives a difference of
  /// -0.05, so the result is 0.
  /// </summary>
  public static int CompareTo(this double a, double b, double range)
  {
    double num = a - b;
    if (num < -range)
      return -1;
    return num > range ? 1 : 0;
  }

  public static int CompareTo(this double a, double b, int places)
  {
    // places 2 gives range 10^-2 = 0.01.
    double range = Math.Pow(10.0, (double) -places);
    return ValueComparer.CompareTo(a, b, range);
  }

  public static int CompareTo(this double a, double b) => ValueComparer.CompareTo(a, b, 1E-07);

  public static bool SequenceEquals<T>(this ICollection<T> a, ICollection<T> b) where T : class, IEquatable<T> => ReferenceEquals((object) a, (object) b) || a != null && b != null && ValueComparer.SequenceEqualsCore<T>(a, b);

  private static bool SequenceEqualsCore<T>(this ICollection<T> a, ICollection<T> b) where T : class, IEquatable<T>
  {
    if (a.Count != b.Count)
      return false;
    using (IEnumerator<T> enumerator1 = a.GetEnumerator())
    {
      using (IEnumerator<T> enumerator2 = b.GetEnumerator())
      {
        // The non-short-circuit & advances both enumerators on every pass; because the counts
        // match, both end together.
        while (enumerator1.MoveNext() & enumerator2.MoveNext())
        {
          if (!NullSafeEquality.ReferenceOrEquals<T>(enumerator1.Current, enumerator2.Current))
            return false;
        }
      }
    }
    return true;
  }

  public static bool SequenceEqualsValue<T>(this ICollection<T> a, ICollection<T> b) where T : struct, IEquatable<T> => ReferenceEquals((object) a, (object) b) || a != null && b != null && ValueComparer.SequenceEqualsValueCore<T>(a, b);

  private static bool SequenceEqualsValueCore<T>(this ICollection<T> a, ICollection<T> b) where T : struct, IEquatable<T>
  {
    if (a.Count != b.Count)
      return false;
    using (IEnumerator<T> enumerator1 = a.GetEnumerator())
    {
      using (IEnumerator<T> enumerator2 = b.GetEnumerator())
      {
        while (enumerator1.MoveNext() & enumerator2.MoveNext())
        {
          if (!enumerator1.Current.Equals(enumerator2.Current))
            return false;
        }
      }
    }
    return true;
  }

  public static TValue GetOrDefault<TData, TValue>(TData obj, Func<TData, TValue> getData, TValue defaultValue) => (object) obj == null ? defaultValue : getData(obj);

  /// <summary>
  /// With autoDelete set, a null object stays null and is never created. Otherwise a null object is
  /// created first, so the setter always receives an instance.
  /// </summary>
  public static void UpdateInPlace<TData, TValue>(ref TData obj, Action<TData, TValue> setData, TValue value, bool autoDelete) where TData : class, ely, new()
  {
    if (autoDelete)
    {
      if ((object) obj == null)
        return;
      setData(obj, value);
      // After setting, a true result from the ely method clears the reference to null.
      if (!((ely) obj).__n621518140c906d7964f29d87())
        return;
      obj = default (TData);
    }
    else
    {
      if ((object) obj == null)
        obj = new TData();
      setData(obj, value);
    }
  }

  public static TData UpdateInPlace<TData, TValue>(
    TData obj,
    Action<TData, TValue> setData,
    TValue value,
    bool autoDelete)
    where TData : class, ely, new()
  {
    ValueComparer.UpdateInPlace<TData, TValue>(ref obj, setData, value, autoDelete);
    return obj;
  }

  public static string JoinPairs(IList<object> keyValuePairs)
  {
    StringBuilder stringBuilder = new StringBuilder();
    // The list must hold key, value pairs with string keys: an odd count reads past the end, and a
    // non-string key fails the cast.
    for (int index = 0; index < keyValuePairs.Count; index += 2)
    {
      stringBuilder.AppendFormat((IFormatProvider) CultureInfo.InvariantCulture, StringResources.GetString(1104240459), (object) (string) keyValuePairs[index], (object) ValueComparer.FormatItem(keyValuePairs[index + 1], (IFormatProvider) CultureInfo.InvariantCulture));
    }
    // Trims two characters from the end once at least one pair has been written.
    if (stringBuilder.Length > 0)
      stringBuilder.Length -= 2;
    return stringBuilder.ToString();
  }

  public static string JoinPairs(object[] keyValuePairs) => ValueComparer.JoinPairs((IList<object>) keyValuePairs);

  private static string FormatItem(object obj, IFormatProvider provider)
  {
    // Convert.GetTypeCode returns Empty for null, so null takes the first branch.
    switch (Convert.GetTypeCode(obj))
    {
      case TypeCode.Empty:
        return StringResources.GetString(1104260045);
      // Strings match before the enumerable check below, so they are quoted, not split into
      // characters.
      case TypeCode.String:
        return StringResources.GetString(1104240485) + (string) obj + StringResources.GetString(1104240485);
      case TypeCode.Single:
      case TypeCode.Double:
      case TypeCode.Decimal:
        return ValueComparer.FormatWith(obj, StringResources.GetString(1104344789), provider);
      case TypeCode.Object:
        StringBuilder stringBuilder = new StringBuilder();
        // Nested enumerables are formatted recursively, each item followed by a separator; the
        // two-character trim runs only when at least one item was added after the opening bracket.
        if (obj is System.Collections.IEnumerable enumerable)
        {
          stringBuilder.Append('[');
          foreach (object item in enumerable)
            stringBuilder.Append(ValueComparer.FormatItem(item, provider)).Append(StringResources.GetString(1104334798));
          if (stringBuilder.Length > 1)
            stringBuilder.Length -= 2;
          stringBuilder.Append(']');
        }
        else
        {
          stringBuilder.AppendFormat(provider, StringResources.GetString(1104240493), obj);
        }
        return stringBuilder.ToString();
      default:
        // Integers, booleans, dates and other simple types are formatted with a null format and
        // the given provider.
        return ValueComparer.FormatWith(obj, (string) null, provider);
    }
  }

  private static string FormatWith(object value, string format, IFormatProvider provider)
  {
    // Types that are not IFormattable fall back to ToString.
    if (!(value is IFormattable formattable))
      return value?.ToString();
    return formattable.ToString(format, provider);
  }

  /// <summary>
  /// Uses a strict absolute tolerance of 1e-9, tighter than the 1e-7 default used by CompareTo.
  /// </summary>
  public static bool AreEqual(double a, double b) => Math.Abs(a - b) < 1E-09;

  public static bool AreEqual(double? a, double? b)
  {
    if (!a.HasValue)
      return !b.HasValue;
    return b.HasValue && ValueComparer.AreEqual(a.Value, b.Value);
  }

  /// <summary>
  /// Returns false for NaN and for either infinity.
  /// </summary>
  public static bool IsFinite(this float a) => !float.IsNaN(a) && !float.IsInfinity(a) && !float.IsNegativeInfinity(a);
}
