/*
 * Debug-only argument and state checks that throw instead of breaking into a debugger. Every
 * public method is marked Conditional("DEBUG"), so builds compiled without the DEBUG symbol drop
 * the calls, and the evaluation of their arguments, entirely. A failed check raises
 * InvalidOperationException, ObjectDisposedException, ArgumentException, ArgumentNullException or
 * ArgumentOutOfRangeException. Most of these are thrown through the three private helpers at the
 * end. DebuggerStepThrough keeps the debugger from stepping into these checks.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
#nullable disable
[DebuggerStepThrough]
internal static class DebugAssert
{
  /// <summary>
  /// Throws InvalidOperationException carrying the caller's message when the condition is false.
  /// </summary>
  [Conditional("DEBUG")]
  public static void Assert(bool condition, string message)
  {
    if (!condition)
      throw new InvalidOperationException(message);
  }

  /// <summary>
  /// The sense is inverted: the condition means "already disposed", so true throws
  /// ObjectDisposedException naming the object.
  /// </summary>
  [Conditional("DEBUG")]
  public static void AssertNotDisposed(bool condition, string objectName)
  {
    if (condition)
      throw new ObjectDisposedException(objectName);
  }

  /// <summary>
  /// Only lengths are compared, never contents. A 3-element span checked against a 4-element one
  /// throws.
  /// </summary>
  [Conditional("DEBUG")]
  public static void AssertSameLength<T>(ReadOnlySpan<T> span1, ReadOnlySpan<T> span2, string paramName) where T : struct
  {
    if (span1.Length != span2.Length)
      throw new ArgumentException("Length of the first sequence is not equal to the length of the second sequence.", paramName);
  }

  /// <summary>
  /// Passes when the first span is at least as long as the second. For example, lengths 5 and 3
  /// pass, while 2 and 3 throw with a message quoting 3, the second span's length.
  /// </summary>
  [Conditional("DEBUG")]
  public static void AssertLengthAtLeast<T>(ReadOnlySpan<T> span1, ReadOnlySpan<T> span2, string paramName) where T : struct
  {
    if (span1.Length < span2.Length)
    {
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(35, 1);
      stringHandler.AppendLiteral("Length of the span is less than ");
      stringHandler.AppendFormatted<int>(span2.Length);
      stringHandler.AppendLiteral(".");
      throw new ArgumentException(stringHandler.ToStringAndClear(), paramName);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertNotNull<TValue>(TValue value, string paramName) where TValue : class
  {
    // The cast to object makes this a plain reference test, so any user-defined == operator on
    // TValue is not called.
    if ((object) value == null)
      DebugAssert.ThrowArgumentNull(paramName);
  }

  [Conditional("DEBUG")]
  public static void AssertNotBlank(string value, string paramName)
  {
    // Null and blank are reported differently: null gives ArgumentNullException, while an empty or
    // whitespace-only string gives ArgumentException.
    if (value == null)
      DebugAssert.ThrowArgumentNull(paramName);
    if (string.IsNullOrWhiteSpace(value))
      DebugAssert.ThrowArgument("Value cannot be empty.", paramName);
  }

  [Conditional("DEBUG")]
  public static void AssertLess<TValue>(TValue value, TValue min, string paramName) where TValue : IComparable<TValue>
  {
    // Passes only when value is strictly below the second argument: 4 against 5 passes, 5 against
    // 5 throws.
    if (value.CompareTo(min) >= 0)
    {
      // The parameter name is passed first and the formatted text second, matching
      // ThrowOutOfRange's (paramName, message) order.
      string message = paramName;
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(26, 2);
      stringHandler.AppendLiteral("Value ");
      stringHandler.AppendFormatted<TValue>(value);
      stringHandler.AppendLiteral(" is not over ");
      stringHandler.AppendFormatted<TValue>(min);
      stringHandler.AppendLiteral(".");
      string actualValue = stringHandler.ToStringAndClear();
      DebugAssert.ThrowOutOfRange(message, actualValue);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertAtMost<TValue>(TValue value, TValue min, string paramName) where TValue : IComparable<TValue>
  {
    // Passes when value does not exceed the bound: 5 against 5 passes, 6 against 5 throws.
    if (value.CompareTo(min) > 0)
    {
      string message = paramName;
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(38, 2);
      stringHandler.AppendLiteral("Value ");
      stringHandler.AppendFormatted<TValue>(value);
      stringHandler.AppendLiteral(" is not over or equal ");
      stringHandler.AppendFormatted<TValue>(min);
      stringHandler.AppendLiteral(".");
      string actualValue = stringHandler.ToStringAndClear();
      DebugAssert.ThrowOutOfRange(message, actualValue);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertGreaterThan<TValue>(TValue value, TValue max, string paramName) where TValue : IComparable<TValue>
  {
    // Passes only when value is strictly above the bound: 6 against 5 passes, 5 against 5 throws.
    if (value.CompareTo(max) <= 0)
    {
      string message = paramName;
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(29, 2);
      stringHandler.AppendLiteral("Value ");
      stringHandler.AppendFormatted<TValue>(value);
      stringHandler.AppendLiteral(" is not under or equal ");
      stringHandler.AppendFormatted<TValue>(max);
      stringHandler.AppendLiteral(".");
      string actualValue = stringHandler.ToStringAndClear();
      DebugAssert.ThrowOutOfRange(message, actualValue);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertAtLeast<TValue>(TValue value, TValue max, string paramName) where TValue : IComparable<TValue>
  {
    // Passes when value is not below the bound: 5 against 5 passes, 4 against 5 throws.
    if (value.CompareTo(max) < 0)
    {
      string message = paramName;
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(41, 2);
      stringHandler.AppendLiteral("Value ");
      stringHandler.AppendFormatted<TValue>(value);
      stringHandler.AppendLiteral(" is not under or equal ");
      stringHandler.AppendFormatted<TValue>(max);
      stringHandler.AppendLiteral(".");
      string actualValue = stringHandler.ToStringAndClear();
      DebugAssert.ThrowOutOfRange(message, actualValue);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertInRange<TValue>(TValue value, TValue min, TValue max, string paramName) where TValue : IComparable<TValue>
  {
    // Both bounds are inclusive. With min 0 and max 10, the values 0 and 10 pass, while -1 and 11
    // throw.
    if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
    {
      string message = paramName;
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(68, 3);
      stringHandler.AppendLiteral("Value ");
      stringHandler.AppendFormatted<TValue>(value);
      stringHandler.AppendLiteral(" is not between ");
      stringHandler.AppendFormatted<TValue>(min);
      stringHandler.AppendLiteral(" and ");
      stringHandler.AppendFormatted<TValue>(max);
      stringHandler.AppendLiteral(".");
      string actualValue = stringHandler.ToStringAndClear();
      DebugAssert.ThrowOutOfRange(message, actualValue);
    }
  }

  [Conditional("DEBUG")]
  public static void Assert(bool condition, string message, string paramName)
  {
    // Same test as the two-argument Assert, but it fails with ArgumentException through
    // ThrowArgument rather than InvalidOperationException.
    if (!condition)
      DebugAssert.ThrowArgument(paramName, message);
  }

  [Conditional("DEBUG")]
  public static void AssertFalse(bool condition, string message, string paramName)
  {
    // Mirror of the three-argument Assert: it throws when the condition is true.
    if (condition)
      DebugAssert.ThrowArgument(paramName, message);
  }

  [Conditional("DEBUG")]
  public static void AssertLengthAtLeast<T>(ReadOnlySpan<T> span, int minLength, string paramName)
  {
    // Compares against a plain count, so an empty span passes only when minLength is zero or
    // negative.
    if (span.Length < minLength)
    {
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(35, 1);
      stringHandler.AppendLiteral("Length of the span is less than ");
      stringHandler.AppendFormatted<int>(minLength);
      stringHandler.AppendLiteral(".");
      DebugAssert.ThrowArgument(stringHandler.ToStringAndClear(), paramName);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertLengthAtLeast<T>(Span<T> span, int minLength, string paramName)
  {
    // Overload for writable spans, so callers holding a Span<T> need no conversion to
    // ReadOnlySpan<T>.
    if (span.Length < minLength)
    {
      DefaultInterpolatedStringHandler stringHandler = new DefaultInterpolatedStringHandler(27, 1);
      stringHandler.AppendLiteral("Length of the span is less than ");
      stringHandler.AppendFormatted<int>(minLength);
      stringHandler.AppendLiteral(".");
      DebugAssert.ThrowArgument(stringHandler.ToStringAndClear(), paramName);
    }
  }

  [Conditional("DEBUG")]
  public static void AssertDestinationLargeEnough<TSource, TDest>(
    ReadOnlySpan<TSource> source,
    Span<TDest> dest,
    string paramName)
  {
    // Only lengths are compared, and the element types may differ. A 4-element byte source with a
    // 4-element int destination passes, and a longer destination is allowed.
    if (dest.Length < source.Length)
      DebugAssert.ThrowArgument("Destination span is too short.", paramName);
  }

  [Conditional("DEBUG")]
  public static void AssertDestinationLargeEnough<TSource, TDest>(Span<TSource> source, Span<TDest> dest, string paramName)
  {
    if (dest.Length < source.Length)
      DebugAssert.ThrowArgument("Destination span is too short.", paramName);
  }

  /// <summary>
  /// NoInlining keeps the throw and the exception construction out of line, so the calling checks
  /// stay small.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void ThrowArgument(string message, string paramName)
  {
    throw new ArgumentException(message, paramName);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void ThrowOutOfRange(string paramName, string message)
  {
    // ArgumentOutOfRangeException's constructor takes the parameter name first and the message
    // second.
    throw new ArgumentOutOfRangeException(paramName, message);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static void ThrowArgumentNull(string paramName) => throw new ArgumentNullException(paramName);
}
