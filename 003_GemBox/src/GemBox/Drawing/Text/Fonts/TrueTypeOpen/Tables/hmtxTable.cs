/*
 * Holds the horizontal metrics: one advance and bearing pair per entry up to hhea's
 * numberOfHMetrics, then extra bearings up to maxp's glyph count. Read needs both of those tables,
 * and they are listed in Dependencies. Write puts the arrays back in the same layout. The
 * numGlyphs overload of CreateSubset only shortens the arrays.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

// https://docs.microsoft.com/en-us/typography/opentype/spec/hmtx

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class hmtxTable : TrueTypeOpenFontTable
{
    internal TrueTypeOpenGlyphAdvancesProvider hMetrics;

    internal TrueTypeOpenGlyphBearingsProvider leftSideBearings;

    internal static TrueTypeOpenFontTable Create() => new hmtxTable();

    public override uint TableTag => KnownTableTag.hmtx;

    protected override bool IsShareable => true;

    /// <summary>
    /// Read calls Font.GetTable for both tags, so these tables must be readable before this one.
    /// </summary>
    public override IEnumerable<uint> Dependencies
    {
        get
        {
            yield return KnownTableTag.hhea;
            yield return KnownTableTag.maxp;
        }
    }

    internal override void Read(TrueTypeOpenReader reader, uint length)
    {
        var numberOfHMetrics = this.Font.GetTable<hheaTable>(KnownTableTag.hhea).numberOfHMetrics;
        var hMetrics = new ushort[numberOfHMetrics];

        var numGlyphs = this.Font.GetTable<maxpTable>(KnownTableTag.maxp).numGlyphs;
        // The size is the larger of the two counts, so the first loop can store a bearing for
        // every pair even if maxp reports fewer glyphs than hhea has metrics.
        var leftSideBearings = new short[Math.Max(numGlyphs, numberOfHMetrics)];

        for (var i = 0; i < hMetrics.Length; i++)
        {
            hMetrics[i] = reader.ReadUInt16(); // advanceWidth
            leftSideBearings[i] = reader.ReadInt16(); // lsb
        }

        var length1 = leftSideBearings.Length;
        // The table length minus reader.Offset, halved, gives how many 2-byte bearings are left.
        // For example, a length of 100 with 10 pairs read (Offset 40) leaves 30.
        var numBytesLeft = (int)(length - reader.Offset) / 2;

        // Some fonts specify length for some glyphs, but actually don't contain data for those glyphs.
        // Some fonts also have length aligned to 4 bytes, so there can be 4 extra bytes at the end which should be ignored.

        if (numBytesLeft < length1 - hMetrics.Length)
            length1 = hMetrics.Length + numBytesLeft;

        // With 10 pairs, 50 glyphs and only 30 bearings left, length1 becomes 40, so entries 40 to
        // 49 stay zero instead of being read past the data.
        for (var i = hMetrics.Length; i < length1; i++)
            leftSideBearings[i] = reader.ReadInt16();

        this.hMetrics = new TrueTypeOpenGlyphAdvancesProvider(hMetrics);
        this.leftSideBearings = new TrueTypeOpenGlyphBearingsProvider(leftSideBearings);
    }

    internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
    {
        var hMetrics = this.hMetrics.items;
        var leftSideBearings = this.leftSideBearings.items;

        // Each pair takes 4 bytes and each trailing bearing 2. For example, 10 pairs and 50
        // bearings give 40 + 80 = 120 bytes.
        var length = 4 * hMetrics.Length + (leftSideBearings.Length - hMetrics.Length) * 2;
        writer.Length = (uint)length;

        for (var i = 0; i < hMetrics.Length; i++)
        {
            writer.WriteUInt16(hMetrics[i]);
            writer.WriteInt16(leftSideBearings[i]);
        }

        for (var i = hMetrics.Length; i < leftSideBearings.Length; i++)
            writer.WriteInt16(leftSideBearings[i]);

        checkSum = default;
        return writer.Length;
    }

    /// <summary>
    /// This is a shallow copy, so the clone shares the same advance and bearing provider objects as
    /// the original.
    /// </summary>
    internal override TrueTypeOpenFontTable CreateSubset(ICollection<ushort>? glyphs)
        => (TrueTypeOpenFontTable)MemberwiseClone();

    internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort>? glyphs)
    {
        // Do nothing
    }

    /// <summary>
    /// Each array is shortened only when numGlyphs is smaller and is never lengthened. Array.Resize
    /// makes a new array, so the source table keeps its data. For example, 10 advances, 50 bearings
    /// and numGlyphs 20 give 10 shared advances and 20 bearings, so Write then emits 40 + 20 = 60
    /// bytes.
    /// </summary>
    internal hmtxTable CreateSubset(int numGlyphs)
    {
        var hMetrics = this.hMetrics;
        if (numGlyphs < hMetrics.items.Length)
        {
            var newAdvances = hMetrics.items;
            Array.Resize(ref newAdvances, numGlyphs);
            hMetrics = new TrueTypeOpenGlyphAdvancesProvider(newAdvances);
        }

        var leftSideBearings = this.leftSideBearings;
        if (numGlyphs < leftSideBearings.items.Length)
        {
            var newBearings = leftSideBearings.items;
            Array.Resize(ref newBearings, numGlyphs);
            leftSideBearings = new TrueTypeOpenGlyphBearingsProvider(newBearings);
        }

        return new hmtxTable { hMetrics = hMetrics, leftSideBearings = leftSideBearings };
    }
}
