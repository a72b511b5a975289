/*
 * Each method always throws an exception built from its message and never returns. ThrowParseError
 * and ThrowInvalidData both throw hje, and ThrowArgumentError throws RenderException. NoInlining
 * keeps the throwing code inside these methods instead of being copied into callers.
 */
using System.Runtime.CompilerServices;

#pragma warning disable

internal static class ThrowHelper
{
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static void ThrowParseError(string message)
    {
        throw new hje(message);
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static void ThrowArgumentError(string message)
    {
        throw new RenderException(message);
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string message)
    {
        throw new System.NotSupportedException(message);
    }

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static void ThrowInvalidData(string message)
    {
        throw new hje(message);
    }
}
