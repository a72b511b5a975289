/*
 * Reads a table at an absolute offset. The table holds two 16-bit counts, then the first count
 * minus one 16-bit indices, then as many sub-table references as the second count gives.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class GlyphIndexTable
{
    private readonly UInt16[] glyphIndices;
    private readonly BranchRef[] subTables;

    private GlyphIndexTable(UInt16[] a, BranchRef[] b)
    {
        this.glyphIndices = a;
        this.subTables = b;
    }

    public UInt16[] GetGlyphIndices()
    {
        return this.glyphIndices;
    }

    public BranchRef[] GetSubTables()
    {
        return this.subTables;
    }

    public static GlyphIndexTable Load(BigEndianReader a, long b)
    {
        a.SeekTo(b, System.IO.SeekOrigin.Begin);

        UInt16 c = a.ReadEnumUInt16();
        UInt16 d = a.ReadEnumUInt16();

        // Only c - 1 values are read, so a first count of 3 yields 2 indices.
        UInt16[] f = a.ReadUInt16Array(c - 1);
        BranchRef[] e = BranchRef.ReadArray(a, d);

        return new GlyphIndexTable(f, e);
    }
}
