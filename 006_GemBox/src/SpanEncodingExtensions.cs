using System;
using System.Text;

internal static class SpanEncodingExtensions
{
    /// <summary>
    /// Empty input returns early, so an empty span is never pinned.
    /// </summary>
    public static unsafe string DecodeSpan(this Encoding a, ReadOnlySpan<byte> b)
    {
        if (b.Length == 0)
            return string.Empty;


        fixed (byte* bytes_Ptr = &b.GetPinnableReference())
            return a.GetString(bytes_Ptr, b.Length);

    }
}
