/*
 * Declares reading a byte, an int value, or bytes into a span.
 */
using System;

internal interface IBinaryReader
{
    byte ReadByte();
    int ReadValue();
    int ReadBytes(Span<byte> buffer);
}
