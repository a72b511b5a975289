/*
 * Adds one byte row into another in place, and computes byte deltas between a row and the row
 * above with a cost summed through BitMath.ouk. Both methods reach elements through Unsafe.Add,
 * which does no bounds checks, so the spans must have the lengths each method expects.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

internal static class ByteSpanArithmetic
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AddInPlace(Span<byte> data, Span<byte> previousData)
    {
        AddInPlaceCore(data, previousData);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static void AddInPlaceCore(Span<byte> data, Span<byte> previousData)
    {
        ref var dataRef = ref MemoryMarshal.GetReference(data);
        ref var previousDataRef = ref MemoryMarshal.GetReference(previousData);

        // Starts at 1, so data[0] is left as it is; previousData must be at least data.Length
        // long, and sums wrap modulo 256, e.g. 200 + 100 gives 44.
        for (int i = 1; i < data.Length; i++)
        {
            ref var value1 = ref Unsafe.Add(ref dataRef, i);
            var value2 = Unsafe.Add(ref previousDataRef, i);

            value1 = (byte)(value1 + value2);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ComputeResidualCost(ReadOnlySpan<byte> current, ReadOnlySpan<byte> topLines, Span<byte> deltas, out int val)
    {
        ref var currentRef = ref MemoryMarshal.GetReference(current);
        ref var topLineRef = ref MemoryMarshal.GetReference(topLines);
        ref var deltasRef = ref MemoryMarshal.GetReference(deltas);

        val = 0;

        // deltas[0] is fixed at 2 and each delta is written one slot later, so deltas needs
        // current.Length + 1 entries.
        deltasRef = 2;
        int i = 0;
        while (i < current.Length)
        {
            byte curValue = Unsafe.Add(ref currentRef, i);
            byte topLineValue = Unsafe.Add(ref topLineRef, i);

            ++i;

            ref var delta = ref Unsafe.Add(ref deltasRef, i);

            // The difference wraps modulo 256 and is then read as signed, e.g. current 5 over top
            // 7 stores 254 and is costed as -2.
            delta = (byte)(curValue - topLineValue);
            val += BitMath.ouk((sbyte)delta);
        }
        val -= 2;
    }
}
