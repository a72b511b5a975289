/*
 * Fills Samples with x raised to an exponent from the table's first entry, scaled and rounded half
 * up, for x evenly spaced from 0 to 1.
 */
using System;

internal sealed class ShortTableSingle : ShortTable
{
    public ShortTableSingle(GlyphIndexTable table, int numEntries, int scale) : base(table, numEntries, scale)
    {
        var exp = GlyphIndexTable.FromFixedPoint(table.GetEntry(0));
        for (int i = 0; i < numEntries; i++)
            Samples[i] = (short)Math.Floor(Math.Pow(i / (double)(numEntries - 1), exp) * scale + 0.5);
    }
}
