using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

[DebuggerStepThrough]
internal static class DebugAssert
{
    /// <summary>
    /// Conditional("DEBUG") removes these calls, and the evaluation of their arguments, from builds
    /// without DEBUG. They check nothing in release builds.
    /// </summary>
    [Conditional("DEBUG")]
    public static void AssertTrue(bool assertion, string message)
    {
        if (!assertion)
            throw new InvalidOperationException(message);
    }

    [Conditional("DEBUG")]
    public static void AssertNotDisposed(bool modified, string message)
    {
        if (modified)
            throw new ObjectDisposedException(message);
    }

    [Conditional("DEBUG")]
    public static void AssertSameLength<T>(ReadOnlySpan<T> first, ReadOnlySpan<T> second, string argumentName) where T : struct
    {
        if (first.Length != second.Length)
            throw new ArgumentException(ResourceStrings.GetString(-1865255763), argumentName);
    }

    [Conditional("DEBUG")]
    public static void AssertLengthAtLeast<T>(ReadOnlySpan<T> span, ReadOnlySpan<T> required, string argumentName) where T : struct
    {
        if (span.Length < required.Length)
            throw new ArgumentException($"{ResourceStrings.GetString(-1865255799)}{required.Length}{ResourceStrings.GetString(-1865220801)}", argumentName);
    }

    [Conditional("DEBUG")]
    public static void AssertNotNull<TValue>(TValue obj, string argumentName) where TValue : class
    {
        if (obj == null)
            ThrowArgumentNull(argumentName);
    }

    /// <summary>
    /// A null string throws ArgumentNullException, while an empty or whitespace-only string throws
    /// ArgumentException.
    /// </summary>
    [Conditional("DEBUG")]
    public static void AssertNotNullOrWhiteSpace(string str, string argumentName)
    {
        if (str == null)
            ThrowArgumentNull(argumentName);
        if (String.IsNullOrWhiteSpace(str))
            ThrowArgument(ResourceStrings.GetString(-1865255728), argumentName);
    }

    /// <summary>
    /// The max is exclusive, so a value equal to max fails.
    /// </summary>
    [Conditional("DEBUG")]
    public static void AssertLessThan<TValue>(TValue value, TValue max, string argumentName)
        where TValue : IComparable<TValue>
    {
        if (value.CompareTo(max) >= 0)
            ThrowArgumentOutOfRange(argumentName, $"{ResourceStrings.GetString(-1865258183)}{value}{ResourceStrings.GetString(-1865258196)}{max}{ResourceStrings.GetString(-1865223385)}");
    }

    [Conditional("DEBUG")]
    public static void AssertLessThanOrEqual<TValue>(TValue value, TValue max, string argumentName)
        where TValue : IComparable<TValue>
    {
        if (value.CompareTo(max) > 0)
            ThrowArgumentOutOfRange(argumentName, $"{ResourceStrings.GetString(-1865258183)}{value}{ResourceStrings.GetString(-1865258238)}{max}{ResourceStrings.GetString(-1865223385)}");
    }

    [Conditional("DEBUG")]
    public static void AssertGreaterThan<TValue>(TValue value, TValue min, string argumentName)
        where TValue : IComparable<TValue>
    {
        if (value.CompareTo(min) <= 0)
            ThrowArgumentOutOfRange(argumentName, $"{ResourceStrings.GetString(-1865258183)}{value}{ResourceStrings.GetString(-1865258132)}{min}{ResourceStrings.GetString(-1865223385)}");
    }

    [Conditional("DEBUG")]
    public static void AssertGreaterThanOrEqual<TValue>(TValue value, TValue min, string argumentName)
        where TValue : IComparable<TValue>
    {
        if (value.CompareTo(min) < 0)
            ThrowArgumentOutOfRange(argumentName, $"{ResourceStrings.GetString(-1865258183)}{value}{ResourceStrings.GetString(-1865258161)}{min}{ResourceStrings.GetString(-1865223385)}");
    }

    /// <summary>
    /// Both min and max are inclusive.
    /// </summary>
    [Conditional("DEBUG")]
    public static void AssertInRange<TValue>(TValue value, TValue min, TValue max, string argumentName)
        where TValue : IComparable<TValue>
    {
        if ((value.CompareTo(min) < 0) || (value.CompareTo(max) > 0))
            ThrowArgumentOutOfRange(argumentName, $"{ResourceStrings.GetString(-1865258183)}{value}{ResourceStrings.GetString(-1865258161)}{min}{ResourceStrings.GetString(-1865258090)}{max}{ResourceStrings.GetString(-1865223385)}");
    }

    [Conditional("DEBUG")]
    public static void AssertTrueWithName(bool assertion, string message, string argumentName)
    {
        if (!assertion)
            ThrowArgument(argumentName, message);
    }

    [Conditional("DEBUG")]
    public static void AssertFalseWithName(bool argumentCondition, string message, string argumentName)
    {
        if (argumentCondition)
            ThrowArgument(argumentName, message);
    }

    [Conditional("DEBUG")]
    public static void AssertSpanLengthAtLeast<T>(ReadOnlySpan<T> span, int required, string argumentName)
    {
        if (span.Length < required)
            ThrowArgument($"{ResourceStrings.GetString(-1865255799)}{required}{ResourceStrings.GetString(-1865220801)}", argumentName);
    }

    [Conditional("DEBUG")]
    public static void AssertSpanCapacityAtLeast<T>(Span<T> span, int required, string argumentName)
    {
        if (span.Length < required)
            ThrowArgument($"{ResourceStrings.GetString(-1865257996)}{required}{ResourceStrings.GetString(-1865223385)}", argumentName);
    }

    [Conditional("DEBUG")]
    public static void AssertCopyFits<TSource, TDest>(ReadOnlySpan<TSource> source, Span<TDest> destination, string argumentName)
    {
        if (destination.Length < source.Length)
            ThrowArgument(ResourceStrings.GetString(-1865258029), argumentName);
    }

    [Conditional("DEBUG")]
    public static void AssertCopyFitsSpan<TSource, TDest>(Span<TSource> source, Span<TDest> destination, string argumentName)
    {
        if (destination.Length < source.Length)
            ThrowArgument(ResourceStrings.GetString(-1865258029), argumentName);
    }

    /// <summary>
    /// The throw helpers are kept out of line so that the calling checks stay small.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowArgument(string message, string argumentName)
    {
        throw new ArgumentException(message, argumentName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowArgumentOutOfRange(string argumentName, string message)
    {
        throw new ArgumentOutOfRangeException(argumentName, message);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowArgumentNull(string argumentName)
    {
        throw new ArgumentNullException(argumentName);
    }
}
