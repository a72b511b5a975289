/*
 * Stores packed keys read from a byte stream and finds the value for a (left, right) pair by
 * binary search.
 */
using System;

internal sealed class PairKerningTable : OffsetSetter
{
    readonly PackedKey[] keys;

    public PairKerningTable(PackedKey[] keys, ImageFlags2 flags) : base(flags)
    {
        this.keys = keys;
    }

#pragma warning disable CA1822

    public static PairKerningTable ReadTable(ByteReader reader, in ImageFlags2 flags)
    {
        // Only the first value is used, as the entry count; the next three are read and discarded
        // to move past them.
        var count = reader.lar();
        reader.lar();
        reader.lar();
        reader.lar();

        var entries = new PackedKey[count];

        for (var i = 0; i < count; i++)
            entries[i] = PackedKey.ReadFrom(reader);

        return new PairKerningTable(entries, flags);
    }

#pragma warning restore CA1822

    protected override bool ReadOffset(ushort left, ushort right, out short value)
    {
        // BinarySearch needs the keys sorted in PackedKey's order; the probe key carries default
        // as its third part. A miss returns false with a value of 0.
        var index = keys.AsSpan().BinarySearch(new PackedKey(left, right, default));

        if (index >= 0)
        {
            ref var entry = ref keys[index];
            value = entry.GetLevel();
            return true;
        }

        value = default;
        return false;
    }
}
