/*
 * Transforms a byte buffer one 32-bit word at a time through MathUtils.aglw with an argument of 8,
 * and exposes a shuffle-mask byte built from the order 0, 3, 2, 1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ChannelSwizzler : IChannelMask, IBlockTransform
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetShuffleMask() => SwizzleHelper.chj.zds(0, 3, 2, 1);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Swizzle(ReadOnlySpan<byte> source, Span<byte> destination)
    {
        ref var from = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(source));
        ref var to = ref Unsafe.As<byte, uint>(ref MemoryMarshal.GetReference(destination));

        // The word count is source.Length / 4, so any trailing bytes past a whole word are neither
        // read nor written. The destination's length is never checked, so it must hold at least
        // that many words.
        for (int i = (int)((uint)source.Length / sizeof(uint)), index = 0; index < i; index++)
        {
            var value = Unsafe.Add(ref from, index);
            Unsafe.Add(ref to, index) = MathUtils.aglw(value, 8);
        }
    }
}
