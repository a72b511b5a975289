/*
 * Declares a span-to-span byte transform, plus a Next method returning a byte.
 */
using System;

internal interface IBlockTransform
{
    byte Next();
    void Process(ReadOnlySpan<byte> source, Span<byte> destination);
}
