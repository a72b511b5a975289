/*
 * Fills values with a power curve whose exponent is the table's first fixed-point entry, so entry
 * i is round((i/(count-1))^power × max).
 */
using System;

internal sealed class DenseTable : LookupTable {
    public DenseTable(GlyphIndexTable tables, int count, int max) : base(tables, count, max) {
        double power = GlyphIndexTable.FromFixedPoint(tables.GetEntry(0));
        for (int i = 0; i < count; i++) values[i] = (int)Math.Floor((Math.Pow((double)i / (count - 1), power) * max) + 0.5d);
    }
}
