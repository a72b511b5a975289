/*
 * Stores uint values in a power-of-two slot array addressed by multiplicative hashing, one value
 * per slot. Allocate must run first to create the array and set the shift. Insert, Find and
 * ProbeIndex all map a value to its slot through Hash.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal sealed class HashSlotTable
{
    private uint[] slots;
    private int shift;
    private int log2Size;

    public uint[] GetSlots()
    {
        return slots;
    }

    private void SetSlots(uint[] value)
    {
        slots = value;
    }

    public int GetShift()
    {
        return shift;
    }

    private void SetShift(int value)
    {
        shift = value;
    }

    public int GetLog2Size()
    {
        return log2Size;
    }

    private void SetLog2Size(int value)
    {
        log2Size = value;
    }

    /// <summary>
    /// The argument is a base-2 exponent, not a count: 4 gives 16 slots and a shift of 28, so Hash
    /// keeps the top four bits of the wrapped 32-bit product.
    /// </summary>
    public void Allocate(int minimumCapacity)
    {
        int num = 1 << minimumCapacity;
        SetSlots(new uint[num]);
        SetLog2Size(minimumCapacity);
        SetShift(32 - minimumCapacity);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Insert(uint value)
    {
        // A later value that hashes to the same slot replaces the earlier one.
        int num = Hash(value, GetShift());
        GetSlots()[num] = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint GetAt(int index)
    {
        return GetSlots()[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int Find(uint value)
    {
        int num = Hash(value, GetShift());
        // New slots hold 0, so Find(0) matches any slot not yet written.
        if (GetSlots()[num] != value)
        {
            return -1;
        }

        return num;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int ProbeIndex(uint value)
    {
        return Hash(value, GetShift());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetAt(uint destinationIndex, uint value)
    {
        GetSlots()[(int)destinationIndex] = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Hash(uint value, int shift)
    {
        return (int)(value * 506832829u >> shift);
    }
}
