/*
 * Wraps a uint array with value equality. Two instances are equal when base equality holds and
 * their arrays hold the same elements in the same order. The hash is built from the array kind and
 * the elements.
 */
using System;

internal sealed class UInt32ArrayValue : ColorSpaceBase, IEquatable<UInt32ArrayValue>
{
    private readonly uint[] values;

    public UInt32ArrayValue(uint[] values)
        : this(values, ColorProfileKind.Unknown)
    {
    }

    public UInt32ArrayValue(uint[] values, ColorProfileKind kind)
        : base(ArrayKind.UInt32Array, kind)
    {
        // A null array throws, and the reference given is stored, so later changes to the caller's
        // array change equality and hash.
        this.values = values ?? throw new ArgumentNullException(StringTable.GetLabel(-535575370));
    }

    public uint[] GetValues()
    {
        return values;
    }

    public override bool Equals(ColorSpaceBase other)
    {
        var value = other as UInt32ArrayValue;
        return value != null && Equals(value);
    }

    public bool Equals(UInt32ArrayValue other)
    {
        if (other == null)
        {
            return false;
        }

        // The same instance is equal without comparing elements.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return base.Equals((ColorSpaceBase)other) && MemoryExtensions.SequenceEqual(GetValues().AsSpan(), (ReadOnlySpan<uint>)other.GetValues());
    }

    public override bool Equals(object obj)
    {
        var value = obj as UInt32ArrayValue;
        return value != null && Equals(value);
    }

    public override int GetHashCode()
    {
        // The hash uses the array contents, so Equal instances built from different arrays
        // hash the same.
        unchecked
        {
            int hash = GetArrayKind().GetHashCode();
            foreach (uint item in GetValues())
            {
                // For values {1, 2} with a kind hash h, the result is (h × 31 + 1) × 31 + 2,
                // wrapping on overflow since the block is unchecked.
                hash = (hash * 31) + (int)item;
            }

            return hash;
        }
    }
}
