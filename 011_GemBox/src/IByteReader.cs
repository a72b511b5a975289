/*
 * A byte source that reads one byte, reports its position as an int, or fills a span and returns
 * an int.
 */
using System;

internal interface IByteReader
{
    byte ReadByte();

    int GetPosition();

    int ReadInto(Span<byte> buffer);
}
