/*
 * Kerning pairs read as a count, three skipped values and that many entries. Lookups binary-search
 * the array in the order it was read.
 */
using System;

internal sealed class KerningPairTable : exi
{
    private readonly gdj[] pairs;

    public KerningPairTable(gdj[] pairs, GlyphFlags flags) : base(flags)
        => this.pairs = pairs;

    public static new KerningPairTable Read(BinaryStreamReader reader, in GlyphFlags flags)
    {
        var count = reader.bkqc();
        reader.bkqc(); reader.bkqc(); reader.bkqc();

        var items = new gdj[count];
        for (var i = 0; i < count; i++)
            items[i] = gdj.bewr(reader);

        return new KerningPairTable(items, flags);
    }

    protected override bool TryGetKerning(ushort left, ushort right, out short value)
    {
        // The probe carries 0 as its third argument, so a hit depends on how gdj orders entries.
        var index = pairs.AsSpan().BinarySearch(new gdj(left, right, 0));
        if (index >= 0)
        {
            ref var pair = ref pairs[index];
            value = pair.bewp();
            return true;
        }
        else
        {
            // A missing pair yields 0 and false.
            value = 0;
            return false;
        }
    }
}
