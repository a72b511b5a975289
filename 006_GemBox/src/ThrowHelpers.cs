/*
 * Throw helpers kept out of line by NoInlining: ThrowError raises ValidationException and
 * ThrowNotSupported raises NotSupportedException, each with the given message.
 */
using System;
using System.Runtime.CompilerServices;

/// <exclude/>
internal static class ThrowHelpers
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowError(string message)
    {
        throw new ValidationException(message);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string message)
    {
        throw new NotSupportedException(message);
    }
}
