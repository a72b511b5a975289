/*
 * Shortcuts on IMemoryOwner<T> that return its Memory's span and its length in elements, not
 * bytes.
 */
using System;
using System.Buffers;
using System.Runtime.CompilerServices;

internal static class SpanExtensions {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Span<T> Span<T>(this IMemoryOwner<T> owner) {
        return owner.Memory.Span;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Count<T>(this IMemoryOwner<T> owner) {
        return owner.Memory.Length;
    }
}
