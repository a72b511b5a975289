/*
 * Holds four byte offsets and uses them to reorder every 4-byte group of a buffer. The constructor
 * stores the offsets and a key combined from them by Hashing.Default, which GetKey returns.
 * ShuffleChannels walks the source in steps of four and fills each destination group in reverse
 * field order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ChannelOrder : ISimdOperation, IPixelOrdered
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte second;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte third;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte fourth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte key;

    public ChannelOrder(byte first, byte second, byte third, byte fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        // The key is computed once from all four offsets and stored, so GetKey does no work per
        // call.
        key = Hashing.Default.Combine(first, second, third, fourth);
    }

    [SpecialName]
    public byte GetKey() => key;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ShuffleChannels(ReadOnlySpan<byte> source, Span<byte> destination)
    {
        // No bounds are checked: destination must be at least as long as source, source length
        // should be a multiple of four, and each offset must be 0 to 3, or reads and writes leave
        // the spans.
        ref byte sourceStart = ref MemoryMarshal.GetReference(source);
        ref byte destinationStart = ref MemoryMarshal.GetReference(destination);
        int firstIndex = first;
        int secondIndex = second;
        int thirdIndex = third;
        int fourthIndex = fourth;
        for (int index = 0; index < source.Length; index += 4)
        {
            // Destination byte 0 takes the byte at offset fourth and byte 3 the one at offset
            // first; with offsets 0, 1, 2, 3 a group ABCD becomes DCBA.
            Unsafe.Add(ref destinationStart, index) = Unsafe.Add(ref sourceStart, fourthIndex + index);
            Unsafe.Add(ref destinationStart, index + 1) = Unsafe.Add(ref sourceStart, thirdIndex + index);
            Unsafe.Add(ref destinationStart, index + 2) = Unsafe.Add(ref sourceStart, secondIndex + index);
            Unsafe.Add(ref destinationStart, index + 3) = Unsafe.Add(ref sourceStart, firstIndex + index);
        }
    }
}
