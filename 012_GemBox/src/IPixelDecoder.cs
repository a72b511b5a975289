/*
 * Declares a header size and the decoding of a header span into a format key.
 */
using System;

internal interface IPixelDecoder
{
    int GetHeaderSize();
    FormatKey Decode(ReadOnlySpan<byte> header);
}
