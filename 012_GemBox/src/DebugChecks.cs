using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;


/// <summary>
/// The debugger steps over these methods.
/// </summary>
[DebuggerStepThrough]
static class DebugChecks
{
    // Assert only in Debug mode.
    [Conditional("DEBUG")]
    public static void AssertTrue(bool c, string m)
    {
        if (!c) throw new InvalidOperationException(m);
    }

    [Conditional("DEBUG")]
    public static void AssertNotDisposed(bool d, string m)
    {
        // Throws when the flag is true, meaning the object is already disposed.
        if (d) throw new ObjectDisposedException(m);
    }

    [Conditional("DEBUG")]
    public static void AssertSameLength<T>(System.ReadOnlySpan<T> v0, System.ReadOnlySpan<T> v1, string p) where T : struct
    {
        if (v0.Length != v1.Length) throw new ArgumentException(StringResources.GetString(1104336459), p);
    }

    [Conditional("DEBUG")]
    public static void AssertMinLength<T>(System.ReadOnlySpan<T> v, System.ReadOnlySpan<T> m, string p) where T : struct
    {
        if (v.Length < m.Length) throw new ArgumentException($"{StringResources.GetString(1104336791)}{m.Length}{StringResources.GetString(1104336830)}", p);
    }

    [Conditional("DEBUG")]
    public static void AssertNotNull<TValue>(TValue value, string p) where TValue : class
    {
        if (value == null) ThrowArgumentNull(p);
    }

    [Conditional("DEBUG")]
    public static void AssertNotNullOrWhiteSpace(string value, string p)
    {
        if (value == null) ThrowArgumentNull(p);
        if (string.IsNullOrWhiteSpace(value)) ThrowArgument(StringResources.GetString(1104336806), p);
    }
    

    [Conditional("DEBUG")]
    public static void AssertLessThan<TValue>(TValue v0, TValue v1, string p)
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) >= 0) ThrowArgumentOutOfRange(p, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336882)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertLessThanOrEqual<TValue>(TValue v0, TValue v1, string p)
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) > 0) ThrowArgumentOutOfRange(p, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336668)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertGreaterThan<TValue>(TValue v0, TValue v1, string p)
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) <= 0) ThrowArgumentOutOfRange(p, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336698)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertGreaterThanOrEqual<TValue>(TValue v0, TValue v1, string p) 
        where TValue : IComparable<TValue>
    {
        if (v0.CompareTo(v1) < 0) ThrowArgumentOutOfRange(p, $"{StringResources.GetString(1104336847)}{v0}{StringResources.GetString(1104336729)}{v1}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertInRange<TValue>(TValue v, TValue m, TValue m2, string p)
        where TValue : IComparable<TValue>
    {
        if (v.CompareTo(m) < 0 || v.CompareTo(m2) > 0) ThrowArgumentOutOfRange(p, $"{StringResources.GetString(1104336847)}{v}{StringResources.GetString(1104336729)}{m}{StringResources.GetString(1104336736)}{m2}{StringResources.GetString(1104336660)}");
    }

    [Conditional("DEBUG")]
    public static void AssertTrue(bool c, string m, string p)
    {
        if (!c) ThrowArgument(p, m);
    }

    [Conditional("DEBUG")]
    public static void AssertFalse(bool t, string m, string p)
    {
        if (t) ThrowArgument(p, m);
    }

    [Conditional("DEBUG")]
    public static void AssertMinLength<T>(System.ReadOnlySpan<T> v0, int v, string p)
    {
        if (v0.Length < v) ThrowArgument($"{StringResources.GetString(1104336791)}{v}{StringResources.GetString(1104336830)}", p);
    }
    /// <summary>
    /// This Span overload is needed because generic type inference does not use the implicit
    /// Span-to-ReadOnlySpan conversion.
    /// </summary>
    [Conditional("DEBUG")]
    public static void AssertMinLength<T>(Span<T> v0, int v, string p)
    {
        if (v0.Length < v) ThrowArgument($"{StringResources.GetString(1104336002)}{v}{StringResources.GetString(1104336660)}", p);
    }
    [Conditional("DEBUG")]
    public static void AssertDestinationLongEnough<TSource, TDest>(System.ReadOnlySpan<TSource> v0, System.Span<TDest> v1, string p)
    {
        if (v1.Length < v0.Length)
            ThrowArgument(StringResources.GetString(1104336045), p);
    }
    [Conditional("DEBUG")]
    public static void AssertDestinationLongEnough<TSource, TDest>(Span<TSource> v0, Span<TDest> v1, string p)
    {
        if (v1.Length < v0.Length)
            ThrowArgument(StringResources.GetString(1104336045), p);
    }

    /// <summary>
    /// The throw helpers are never inlined, which keeps the throwing code out of the callers'
    /// bodies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ThrowArgument(string m, string p) { throw new ArgumentException(m, p); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ThrowArgumentOutOfRange(string p, string m) { throw new ArgumentOutOfRangeException(p, m); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void ThrowArgumentNull(string p) { throw new ArgumentNullException(p); }
}
