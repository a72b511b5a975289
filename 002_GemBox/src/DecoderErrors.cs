/*
 * Helpers that build exception messages and throw them for decoding failures. The Make* methods
 * are declared to return Exception, but each throws before returning, so no value ever comes back.
 * NoInlining keeps each throw out of the methods that call it.
 */
using System;
using System.Runtime.CompilerServices;

internal static class DecoderErrors
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Exception MakeFormatError(string message)
    {
        throw new NamedBase(message);
    }

    /// <summary>
    /// The resolved resource text is joined directly to the detail, with no separator added.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Exception MakeUnsupportedOperation(string detail)
    {
        throw new NotSupportedException(ResourceStrings.ResolveString(1898398238) + detail);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Exception MakeUnsupportedFormat(string detail)
    {
        throw new NotSupportedException(ResourceStrings.ResolveString(1898398255) + detail);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Exception MakeUnsupportedSetting(string detail)
    {
        throw new NotSupportedException(ResourceStrings.ResolveString(1898398328) + detail);
    }

    /// <summary>
    /// Takes no argument, so the whole message comes from one resource string.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Exception MakeInvalidState()
    {
        throw new NamedBase(ResourceStrings.ResolveString(1898398307));
    }

    /// <summary>
    /// Unlike the Make* methods, the caller's message is used as given, with no resource prefix.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string message)
    {
        throw new NotSupportedException(message);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowArgument(string message)
    {
        throw new ArgumentException(message);
    }
}
