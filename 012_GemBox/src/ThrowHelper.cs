/*
 * Shared throw points. Throw raises auq, optionally with an inner exception, and ThrowNotSupported
 * raises NotSupportedException. NoInlining keeps each throw out of its callers' bodies.
 */
using System.Runtime.CompilerServices;

internal static class ThrowHelper
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Throw(string message) =>
        throw new auq(message);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Throw(string message, System.Exception innerException) =>
        throw new auq(message, innerException);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string message) =>
        throw new System.NotSupportedException(message);
}
