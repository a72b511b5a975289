/*
 * Fixed-size table of uint values in which each value has exactly one slot, found by multiplying
 * by a constant and keeping the top bits. There is no probing, so Add overwrites whatever the slot
 * held. Initialize must run first to allocate the buckets.
 */
using System.Runtime.CompilerServices;

internal sealed class UIntHashTable
{
    private uint[] buckets;
    private int hashShift;
    private int capacityBits;

    public UIntHashTable()
    {
    }

    public uint[] GetBuckets()
    {
        return buckets;
    }

    private void SetBuckets(uint[] value)
    {
        buckets = value;
    }

    public int GetHashShift()
    {
        return hashShift;
    }

    private void SetHashShift(int value)
    {
        hashShift = value;
    }

    public int GetCapacityBits()
    {
        return capacityBits;
    }

    private void SetCapacityBits(int value)
    {
        capacityBits = value;
    }

    /// <summary>
    /// Example: bits 12 gives 4096 buckets and a shift of 20, so every slot index falls in 0 to
    /// 4095.
    /// </summary>
    public void Initialize(int bits)
    {
        int size = 1 << bits;
        this.SetBuckets(new uint[size]);
        SetCapacityBits(bits);
        SetHashShift(32 - bits);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Add(uint value)
    {
        int slot = ComputeSlot(value, GetHashShift());
        GetBuckets()[slot] = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint GetAt(int index)
    {
        return GetBuckets()[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int IndexOf(uint value)
    {
        int slot = ComputeSlot(value, GetHashShift());
        // Lookup succeeds only if the slot still holds this exact value; a later Add that hashes
        // to the same slot makes it return -1.
        if (GetBuckets()[slot] != value)
        {
            return -1;
        }
        return slot;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int FindSlot(uint value)
    {
        return ComputeSlot(value, GetHashShift());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetAt(uint index, uint value)
    {
        GetBuckets()[(int)index] = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ComputeSlot(uint value, int shift)
    {
        // Shifting the 32-bit product right by 32 minus bits keeps its top bits, one value per
        // possible bucket index.
        return (int)((value * 0x1E35A7BDu) >> shift);
    }
}
