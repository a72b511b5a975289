/*
 * Serializes a table of UInt16 key plus Int16 value pairs followed by trailing Int16 values. It is
 * identified by a fixed tag and two fixed related ids, and it is kept whole when subsetting.
 */
using System.Collections.Generic;

internal sealed class VerticalMetricsTable : BinaryRecord3
{
    internal KeyTable KeyTable;
    internal ValueTable ValueTable;

    internal static BinaryRecord3 Create()
    {
        return new VerticalMetricsTable();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override uint TagValue()
    {
        return 1986884728u;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    protected override bool RequiresPadding()
    {
        return true;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override IEnumerable<uint> GetGlyphIds()
    {
        // Both ids are constants, independent of the table's contents.
        yield return 1986553185u;
        yield return 1835104368u;
    }

    /// <summary>
    /// Needs ValueTable to have at least as many entries as KeyTable. Three keys and five values
    /// give 3×4 + 2×2 = 16 bytes.
    /// </summary>
    internal override uint ReadContents(OffsetWriter2 writer, out uint? extra)
    {
        var keys = KeyTable.amms;
        var values = ValueTable.bvpz;

        writer.SetLength((uint)(keys.Length * 4 + (values.Length - keys.Length) * 2));

        for (var index = 0; index < keys.Length; index++)
        {
            writer.WriteUInt16(keys[index]);
            writer.WriteInt16(values[index]);
        }

        // Values with no matching key are written alone, two bytes each.
        for (var index = keys.Length; index < values.Length; index++)
        {
            writer.WriteInt16(values[index]);
        }

        extra = null;

        return writer.GetLength();
    }

    internal override BinaryRecord3 Subset(ICollection<ushort> glyphs)
    {
        // The glyph set is ignored, and the result is a shallow copy of the whole table.
        return CloneShallow();
    }

    internal override void CollectGlyphs(BinaryRecord3 source, ICollection<ushort> glyphs)
    {
    }
}
