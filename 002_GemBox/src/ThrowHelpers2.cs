/// <summary>
/// Static helpers that each build an exception message and throw at once, so none returns normally.
/// ThrowNotSupported, ThrowUnsupportedIndex and ThrowUnsupported throw NotSupportedException,
/// ThrowFormatMismatch throws NamedBase, and the rest throw ProcessingException2. Messages are
/// built by concatenating texts from ResourceStrings.ResolveString with the values passed in. Every
/// method is marked NoInlining, which keeps the throw and the message building in their own method
/// body instead of in each caller. The methods return void, so the compiler does not know they
/// never return, and callers still need their own return or control flow after the call.
/// </summary>
internal static class ThrowHelpers2
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported(string message)
    {
        // message is passed through unchanged.
        throw new System.NotSupportedException(message);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowShapingError(string message)
    {
        throw new ProcessingException2(message);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowNamedOutOfRange(string name, int value)
    {
        // The message places name and then value between resolved texts, in that order.
        throw new ProcessingException2(ResourceStrings.ResolveString(1898404269) + name + ResourceStrings.ResolveString(1898404259) + value + ResourceStrings.ResolveString(1898442050));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowByteOutOfRange(byte value)
    {
        // The byte is formatted with a format string that is itself a resolved text rather than
        // the default conversion.
        throw new ProcessingException2(ResourceStrings.ResolveString(1898404298) + value.ToString(ResourceStrings.ResolveString(1898405435)) + ResourceStrings.ResolveString(1898405420));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowIndexOutOfRange(int index)
    {
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405411) + index + ResourceStrings.ResolveString(1898442050));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowInvalidIndex(int index)
    {
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405503) + index + ResourceStrings.ResolveString(1898442050));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowEmpty()
    {
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405523));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowInvalidCount(int count)
    {
        // count ends the message, with no closing text after it.
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405558) + count);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowRangeMismatch(int value1, int value2, int value3, int value4)
    {
        // The four values appear in the order given, each followed by its own resolved text.
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405594) + value1 + ResourceStrings.ResolveString(1898405619) + value2 + ResourceStrings.ResolveString(1898405606) + value3 +
                      ResourceStrings.ResolveString(1898405657) + value4 + ResourceStrings.ResolveString(1898442050));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowLengthMismatch(int first, int second)
    {
        throw new ProcessingException2(ResourceStrings.ResolveString(1898405644) + first + ResourceStrings.ResolveString(1898420862) + second + ResourceStrings.ResolveString(1898442050));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowFormatMismatch(int first, int second)
    {
        // Follows the same two-value pattern as ThrowLengthMismatch, sharing its middle text, but
        // throws NamedBase with a different opening and closing text.
        throw new NamedBase(ResourceStrings.ResolveString(1898405677) + first + ResourceStrings.ResolveString(1898420862) + second + ResourceStrings.ResolveString(1898405700));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowUnsupportedIndex(int index)
    {
        // The only NotSupportedException helper that puts a value into its message.
        throw new System.NotSupportedException(
            ResourceStrings.ResolveString(1898405740) + index + ResourceStrings.ResolveString(1898405791));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices
           .MethodImplOptions.NoInlining)]
    public static void ThrowUnsupported()
    {
        throw new System.NotSupportedException(ResourceStrings.ResolveString(1898405812));
    }
}
