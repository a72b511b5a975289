/*
 * Holds the hhea table's fixed-size record. Read loads the fields in layout order and skips four
 * reserved 16-bit values, and Write emits the same layout with zeros in the reserved slots.
 * hmtxTable reads numberOfHMetrics from this table to learn how many advance and bearing pairs to
 * read. Subsetting keeps all values as they are.
 */
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

// https://docs.microsoft.com/en-us/typography/opentype/spec/hhea

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class hheaTable : TrueTypeOpenFontTable
{
    private ushort majorVersion;
    private ushort minorVersion;
    internal short ascender;
    internal short descender;
    internal short lineGap;
    internal ushort advanceWidthMax;
    private short minLeftSideBearing;
    private short minRightSideBearing;
    private short xMaxExtent;
    private short caretSlopeRise;
    private short caretSlopeRun;
    private short caretOffset;
    private short metricDataFormat;
    /// <summary>
    /// Counts the leading advance and bearing pairs in hmtx. Any glyphs after these have only a
    /// bearing.
    /// </summary>
    internal ushort numberOfHMetrics;

    internal static TrueTypeOpenFontTable Create() => new hheaTable();

    public override uint TableTag => KnownTableTag.hhea;

    protected override bool IsShareable => true;

    internal override void Read(TrueTypeOpenReader reader, uint length)
    {
        this.majorVersion = reader.ReadUInt16();
        this.minorVersion = reader.ReadUInt16();
        this.ascender = reader.ReadFWORD();
        this.descender = reader.ReadFWORD();
        this.lineGap = reader.ReadFWORD();
        this.advanceWidthMax = reader.ReadUFWORD();
        this.minLeftSideBearing = reader.ReadFWORD();
        this.minRightSideBearing = reader.ReadFWORD();
        this.xMaxExtent = reader.ReadFWORD();
        this.caretSlopeRise = reader.ReadInt16();
        this.caretSlopeRun = reader.ReadInt16();
        this.caretOffset = reader.ReadInt16();
        // The reserved values are read only to move past them and are not stored, so Write cannot
        // reproduce them if they were nonzero.
        reader.ReadInt16(); // this.Reserved1
        reader.ReadInt16(); // this.Reserved2
        reader.ReadInt16(); // this.Reserved3
        reader.ReadInt16(); // this.Reserved4
        this.metricDataFormat = reader.ReadInt16();
        this.numberOfHMetrics = reader.ReadUInt16();
    }

    internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
    {
        // 36 bytes: version 2+2, six FWORD or UFWORD fields 12, three caret fields 6, four
        // reserved 8, metricDataFormat 2, numberOfHMetrics 2.
        var length = 36;
        writer.Length = (uint)length;

        writer.WriteUInt16(this.majorVersion);
        writer.WriteUInt16(this.minorVersion);
        writer.WriteFWORD(this.ascender);
        writer.WriteFWORD(this.descender);
        writer.WriteFWORD(this.lineGap);
        writer.WriteUFWORD(this.advanceWidthMax);
        writer.WriteFWORD(this.minLeftSideBearing);
        writer.WriteFWORD(this.minRightSideBearing);
        writer.WriteFWORD(this.xMaxExtent);
        writer.WriteInt16(this.caretSlopeRise);
        writer.WriteInt16(this.caretSlopeRun);
        writer.WriteInt16(this.caretOffset);
        // Zeros are written in place of the four reserved values that Read discarded.
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(this.metricDataFormat);
        writer.WriteUInt16((ushort)this.numberOfHMetrics);

        // No checksum is computed here, so checkSum is null and the caller is left to produce it.
        checkSum = default;
        return writer.Length;
    }

    /// <summary>
    /// Every field is a value type, so the copy is independent, and numberOfHMetrics keeps its
    /// source value.
    /// </summary>
    internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort>? glyphs)
        => (TrueTypeOpenFontTable)MemberwiseClone();

    internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort>? glyphs)
    {
        // Do nothing
    }
}
