/*
 * Throws ProcessingException2 with a given message, a message plus inner exception, or one of two
 * resolved resource messages. NoInlining keeps each throw out of the caller's body, so the caller
 * stays small.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ErrorThrower
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Fail(string message) => throw new ProcessingException2(message);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void FailWithCause(string message, Exception innerException) => throw new ProcessingException2(message, innerException);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowDefaultError() => throw new ProcessingException2(ResourceStrings.ResolveString(1898424236));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowOutOfRange() => throw new ProcessingException2(ResourceStrings.ResolveString(1898424306));
}
