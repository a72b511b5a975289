/*
 * Reverses the byte order of each 4-byte word in a buffer through the IBlockCipher transform, e.g.
 * 01 02 03 04 becomes 04 03 02 01.
 */
using System;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct Uint32ByteSwapper : IShuffleSource, IBlockCipher
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetBlockSize()
    {
        return ByteOps.Shuffle.Pack(0, 1, 2, 3);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> buffer, Span<byte> destination)
    {
        ref uint rBuffer = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(buffer));
        ref uint rDestination = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(destination)); // Don't use MemoryMarshal.Cast because of endiannes and nint length.

        // Only whole words are processed, so 1 to 3 trailing bytes stay unwritten; Unsafe.Add
        // checks no bounds, so destination must be at least that long. Each word is read before it
        // is written, so buffer and destination may be the same memory.
        int length = buffer.Length / sizeof(uint);
        for (int i = 0; i < length; i++)
        {
            uint value = Unsafe.Add(ref rBuffer, i);
            Unsafe.Add(ref rDestination, i) = BinaryPrimitives.ReverseEndianness(value);
        }
    }
}
