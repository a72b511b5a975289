/*
 * Represents one fixed-layout font table. WriteData reads its fields in order from a FieldReader,
 * and BuildTable writes the same fields back in the same order to a PackedWriter. Subsetting keeps
 * the table as it is: CreateSubset returns a copy, and SubsetGlyphs does nothing.
 * CheckSumAdjustment, UnitsPerEm, the bounds, MacStyle and IndexToLocFormat are internal so other
 * font code can read or set them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal class FontHeadTable : FontTable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort majorVersion;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort minorVersion;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int fontRevision;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal uint CheckSumAdjustment;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint magicNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort flags;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ushort UnitsPerEm;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long created;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long modified;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short XMin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short YMin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short XMax;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short YMax;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ushort MacStyle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort lowestRecPpem;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short fontDirectionHint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal short IndexToLocFormat;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private short glyphDataFormat;
    public FontHeadTable()
    {
    }
    internal static FontTable Create()
    {
        return new FontHeadTable();
    }
    [SpecialName]
    public override uint GetTag()
    {
        // Returns the fixed four-byte tag of this table.
        return 0x68656164u;
    }
    internal override void WriteData(FieldReader reader, uint length)
    {
        // The field order here must match BuildTable exactly, because both walk the same layout.
        majorVersion = reader.ReadUInt16();
        minorVersion = reader.ReadUInt16();
        fontRevision = reader.ReadInt32Alt();
        CheckSumAdjustment = reader.ReadUInt32Unsigned();
        magicNumber = reader.ReadUInt32Unsigned();
        flags = reader.ReadUInt16();
        UnitsPerEm = reader.ReadUInt16();
        created = reader.ReadInt64();
        modified = reader.ReadInt64();
        XMin = reader.ReadInt16();
        YMin = reader.ReadInt16();
        XMax = reader.ReadInt16();
        YMax = reader.ReadInt16();
        MacStyle = reader.ReadUInt16();
        lowestRecPpem = reader.ReadUInt16();
        fontDirectionHint = reader.ReadInt16();
        IndexToLocFormat = reader.ReadInt16();
        glyphDataFormat = reader.ReadInt16();
    }
    internal override uint BuildTable(PackedWriter writer, out uint? checksum)
    {
        // 54 bytes is the sum of the fields below: thirteen 2-byte values (26), three 4-byte
        // values (12) and two 8-byte dates (16).
        writer.SetLength(54);
        writer.WriteUInt16(majorVersion);
        writer.WriteUInt16(minorVersion);
        writer.WriteInt32Signed(fontRevision);
        writer.WriteUInt32AsInt32(CheckSumAdjustment);
        writer.WriteUInt32AsInt32(magicNumber);
        writer.WriteUInt16(flags);
        writer.WriteUInt16(UnitsPerEm);
        writer.WriteInt64(created);
        writer.WriteInt64(modified);
        writer.WriteInt16(XMin);
        writer.WriteInt16(YMin);
        writer.WriteInt16(XMax);
        writer.WriteInt16(YMax);
        writer.WriteUInt16(MacStyle);
        writer.WriteUInt16(lowestRecPpem);
        writer.WriteInt16(fontDirectionHint);
        writer.WriteInt16(IndexToLocFormat);
        writer.WriteInt16(glyphDataFormat);
        // No checksum is supplied here; the result is the length the writer reports.
        checksum = default(uint?);
        return writer.GetLength();
    }
    internal override FontTable CreateSubset(ICollection<ushort> glyphs)
    {
        // The subset ignores the glyph set and is a copy made by CloneWithoutExtensions.
        return CloneWithoutExtensions();
    }
    internal override void SubsetGlyphs(FontTable table, ICollection<ushort> glyphs)
    {
    }
}
