/*
 * Debug-only argument and state checks. Every public method is marked Conditional("DEBUG"), so
 * calls to them, including evaluation of their arguments, vanish from callers compiled without
 * DEBUG. Failures throw ArgumentException and its subclasses, ObjectDisposedException or
 * InvalidOperationException, mostly through three small throw helpers.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;


/// <summary>
/// DebuggerStepThrough makes the debugger step over these methods instead of into them.
/// </summary>
[DebuggerStepThrough]
static class DebugChecks
{
    // Assert only in Debug mode.
    [Conditional("DEBUG")]
    public static void AssertTrue(bool condition, string message)
    {
        if (!condition) throw new InvalidOperationException(message);
    }

    [Conditional("DEBUG")]
    public static void AssertNotDisposed(bool disposed, string message)
    {
        if (disposed) throw new ObjectDisposedException(message);
    }

    [Conditional("DEBUG")]
    public static void AssertSameLength<T>(System.ReadOnlySpan<T> v0, System.ReadOnlySpan<T> v1, string paramName) where T : struct
    {
        if (v0.Length != v1.Length) throw new ArgumentException(StringResources.GetString(1104336459), paramName);
    }

    [Conditional("DEBUG")]
    public static void AssertMinLength<T>(System.ReadOnlySpan<T> v, System.ReadOnlySpan<T> m, string paramName) where T : struct
    {
        if (v.Length < m.Length) throw new ArgumentException($"{StringResources.GetString(1104336791)}{m.Length}{StringResources.GetString(1104336830)}", paramName);
    }

    [Conditional("DEBUG")]
    public static void AssertNotNull<TValue>(TValue value, string paramName) where TValue : class
    {
        if (value == null) ThrowArgumentNull(paramName);
    }

    [Conditional("DEBUG")]
    public static void AssertNotNullOrWhiteSpace(string value, string paramName)
    {
        if (value == null) ThrowArgumentNull(paramName);
        if (string.IsNullOrWhiteSpace(value)) ThrowArgument(StringResources.GetString(1104336806), paramName);
    }
    

    [Conditional("DEBUG")]
    public static void AssertLessThan<TValue>(TValue v0, TValue v1, string paramName)
        where TValue : IComparable<TValue>
    {
        // Throws when v0 is not strictly below v1: AssertLessThan(5, 5, ...) fails, whereas
        // AssertLessThanOrEqual(5, 5, ...) passes.
        if (v0.CompareTo(v1) >= 0) ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336882)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertLessThanOrEqual<TValue>(TValue v0, TValue v1, string paramName)
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) > 0) ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336668)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertGreaterThan<TValue>(TValue v0, TValue v1, string paramName)
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) <= 0) ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336698)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertGreaterThanOrEqual<TValue>(TValue v0, TValue v1, string paramName) 
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) < 0) ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336729)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertInRange<TValue>(TValue v, TValue m, TValue m2, string paramName)
        where TValue : IComparable<TValue>
    {
        if (v.CompareTo(m) < 0 || v.CompareTo(m2) > 0) ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104336847)}{v}{StringResources.GetString(1104336729)}{m}{StringResources.GetString(1104336736)}{m2}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertTrue(bool condition, string message, string paramName)
    {
        if (!condition) ThrowArgument(paramName, message);
    }

    [Conditional("DEBUG")]
    public static void AssertFalse(bool condition, string message, string paramName)
    {
        if (condition) ThrowArgument(paramName, message);
    }

    [Conditional("DEBUG")]
    public static void AssertMinLength<T>(System.ReadOnlySpan<T> v0, int v, string paramName)
    {
        if (v0.Length < v) ThrowArgument($"{StringResources.GetString(1104336791)}{v}{StringResources.GetString(1104336830)}", paramName);
    }
    [Conditional("DEBUG")]
    public static void AssertMinLength<T>(Span<T> v0, int v, string paramName)
    {
        if (v0.Length < v) ThrowArgument($"{StringResources.GetString(1104336002)}{v}{StringResources.GetString(1104336660)}", paramName);
    }
    [Conditional("DEBUG")]
    public static void AssertDestinationLongEnough<TSource, TDest>(System.ReadOnlySpan<TSource> v0, System.Span<TDest> v1, string paramName)
    {
        if (v1.Length < v0.Length)
            ThrowArgument(StringResources.GetString(1104336045), paramName);
    }
    [Conditional("DEBUG")]
    public static void AssertDestinationLongEnough<TSource, TDest>(Span<TSource> v0, Span<TDest> v1, string paramName)
    {
        if (v1.Length < v0.Length)
            ThrowArgument(StringResources.GetString(1104336045), paramName);
    }

    /// <summary>
    /// NoInlining keeps each throw statement in its own method, one that is never inlined into the
    /// callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ThrowArgument(string message, string paramName) { throw new ArgumentException(message, paramName); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ThrowArgumentOutOfRange(string paramName, string message) { throw new ArgumentOutOfRangeException(paramName, message); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ThrowArgumentNull(string paramName) { throw new ArgumentNullException(paramName); }
}
