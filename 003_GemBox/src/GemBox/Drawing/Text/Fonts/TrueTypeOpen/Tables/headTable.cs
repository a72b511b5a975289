/*
 * Holds the head table's fixed-size record. Read loads every field in layout order, and Write
 * emits them again in the same order. The internal fields (units per em, bounds, macStyle,
 * indexToLocFormat, checkSumAdjustment) are the ones other code can read or change directly.
 * Subsetting keeps all values as they are.
 */
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

// https://docs.microsoft.com/en-us/typography/opentype/spec/head

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal class headTable : TrueTypeOpenFontTable
{
    private ushort majorVersion;
    private ushort minorVersion;
    private int fontRevision;
    internal uint checkSumAdjustment;
    private uint magicNumber;
    private ushort flags;
    internal ushort unitsPerEm;
    private long created;
    private long modified;
    internal short xMin;
    internal short yMin;
    internal short xMax;
    internal short yMax;
    internal ushort macStyle;
    private ushort lowestRecPPEM;
    private short fontDirectionHint;
    internal short indexToLocFormat;
    private short glyphDataFormat;

    internal static TrueTypeOpenFontTable Create() => new headTable();

    public override uint TableTag => KnownTableTag.head;

    /// <summary>
    /// Each read moves the reader forward by the field's size, so changing the order of these lines
    /// would shift every later field.
    /// </summary>
    internal override void Read(TrueTypeOpenReader reader, uint length)
    {
        this.majorVersion = reader.ReadUInt16();
        this.minorVersion = reader.ReadUInt16();
        this.fontRevision = reader.ReadFixed();
        this.checkSumAdjustment = reader.ReadUInt32();
        this.magicNumber = reader.ReadUInt32();
        this.flags = reader.ReadUInt16();
        this.unitsPerEm = reader.ReadUInt16();
        this.created = reader.ReadLONGDATETIME();
        this.modified = reader.ReadLONGDATETIME();
        this.xMin = reader.ReadInt16();
        this.yMin = reader.ReadInt16();
        this.xMax = reader.ReadInt16();
        this.yMax = reader.ReadInt16();
        this.macStyle = reader.ReadUInt16();
        this.lowestRecPPEM = reader.ReadUInt16();
        this.fontDirectionHint = reader.ReadInt16();
        this.indexToLocFormat = reader.ReadInt16();
        this.glyphDataFormat = reader.ReadInt16();
    }

    internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
    {
        // 54 bytes: version 2+2, revision 4, checkSumAdjustment 4, magicNumber 4, flags 2,
        // unitsPerEm 2, two dates 8+8, four bounds 8, then five 16-bit fields 10. The writes below
        // must add up to this.
        var length = 54;
        writer.Length = (uint)length;

        writer.WriteUInt16(this.majorVersion);
        writer.WriteUInt16(this.minorVersion);
        writer.WriteFixed(this.fontRevision);
        writer.WriteUInt32(this.checkSumAdjustment);
        writer.WriteUInt32(this.magicNumber);
        writer.WriteUInt16(this.flags);
        writer.WriteUInt16(this.unitsPerEm);
        writer.WriteLONGDATETIME(this.created);
        writer.WriteLONGDATETIME(this.modified);
        writer.WriteInt16(this.xMin);
        writer.WriteInt16(this.yMin);
        writer.WriteInt16(this.xMax);
        writer.WriteInt16(this.yMax);
        writer.WriteUInt16(this.macStyle);
        writer.WriteUInt16(this.lowestRecPPEM);
        writer.WriteInt16(this.fontDirectionHint);
        writer.WriteInt16(this.indexToLocFormat);
        writer.WriteInt16(this.glyphDataFormat);

        // No checksum is computed here, so checkSum is null and the caller is left to produce it.
        checkSum = default;
        return writer.Length;
    }

    /// <summary>
    /// Every field is a value type, so this shallow copy does not share state with the original.
    /// The glyph set is ignored.
    /// </summary>
    internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort>? glyphs)
        => (TrueTypeOpenFontTable)MemberwiseClone();

    /// <summary>
    /// The bounds, indexToLocFormat and all other values stay as cloned, so a subset has the same
    /// head values as the source.
    /// </summary>
    internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort>? glyphs)
    {
        // Do nothing
    }
}
