/*
 * Decodes a byte span with any Encoding by pinning it and calling the pointer-based GetString; an
 * empty span returns string.Empty before any pinning.
 */
using System;
using System.Text;

internal static class SpanEncodingExtensions
{
    public static unsafe string DecodeSpan(this Encoding encoding, ReadOnlySpan<byte> bytes)
    {
        if (bytes.Length == 0)
            return string.Empty;


        fixed (byte* bytes_Ptr = &bytes.GetPinnableReference())
            return encoding.GetString(bytes_Ptr, bytes.Length);

    }
}
