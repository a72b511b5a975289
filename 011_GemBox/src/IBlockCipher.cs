/*
 * Block cipher contract that reports its block size and transforms an input span into an output
 * span.
 */
using System;

internal interface IBlockCipher
{
    byte GetBlockSize();

    void Transform(ReadOnlySpan<byte> input, Span<byte> output);
}
