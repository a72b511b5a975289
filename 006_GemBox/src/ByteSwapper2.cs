/*
 * Processes a byte span as 32-bit words. In each word, the bytes under mask 0x00FF00FF stay in
 * place. The other two bytes go through BitMath.ovb with a shift of 16 and are then added back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ByteSwapper2 : IByteSwappable, IByteCodec
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte __nf306109ba9e222fefa644c52()
    {
        return ByteTransform.Hasher.opo(1, 2, 3, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> a, Span<byte> b)
    {
        ref uint src = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(a));
        ref uint dst = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(b));

        // Only whole 4-byte words are processed, so trailing bytes of a are ignored. b's length is
        // not checked, so it must hold at least length * 4 bytes.
        int length = a.Length / sizeof(uint);
        for (int i = 0; i < length; ++i)
        {
            uint temp = Unsafe.Add(ref src, i);
            uint low = temp & 0x00FF00FFu;
            uint high = BitMath.ovb(temp & 0xFF00FF00u, 16);
            Unsafe.Add(ref dst, i) = low + high;
        }
    }
}
