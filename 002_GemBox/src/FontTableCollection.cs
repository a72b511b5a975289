/*
 * Holds the tables of one sfnt-style font and answers font-face queries from them; the tables are
 * either loaded lazily from a FontFile's table records or built in memory as a list kept sorted by
 * tag. Metric getters look up the FontTableRecord2 table and the HorizontalHeaderTable through the
 * uint indexer, and fall back to zero or to values derived from GetWeight() when those tables are
 * absent. A tag lookup binary-searches for an index, and the private int indexer then loads a
 * missing table under a lock on the source's GlyphCache, so collections over the same file share
 * tables with the same offset and tag. Subsetting copies tables, dependencies first, into a new
 * in-memory collection. Save writes every table after space reserved for the directory, then
 * writes the directory and patches the FontHeadTable checksum adjustment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class FontTableCollection : FontFaceBase, ICollection<FontTable>, IElementCollection
{
    /// <summary>
    /// Table slots in tag order. For a file-backed collection this is a fixed array with one slot
    /// per source record, and each slot stays null until first read. Otherwise it is a growable
    /// list that only AddTable fills, inserting at the binary-search position, so every entry is
    /// non-null and sorted.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<FontTable> tables;
    /// <summary>
    /// File the tables are read from; null for collections made with the public constructor, which
    /// switches every lookup to search the tables list instead of the records.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontFile source;
    /// <summary>
    /// Owning collection, set only through AssignFontHeader and returned as this face's font
    /// collection.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontCollection fontCollection;
    /// <summary>
    /// Sizes the slot array to the record count so a record index can be used directly as a slot
    /// index; no table is read here.
    /// </summary>
    internal FontTableCollection(FontFile fontFile)
    {
        source = fontFile;
        tables = new FontTable[fontFile.Records.Length];
    }
    /// <summary>
    /// Starts an empty in-memory collection with no source; SubsetGlyphs builds its result this
    /// way.
    /// </summary>
    public FontTableCollection()
    {
        tables = new List<FontTable>();
    }
    public FontFile GetSource2()
    {
        return source;
    }
    public FontCollection GetFontHeader()
    {
        return fontCollection;
    }
    private void SetFontHeader(FontCollection collection)
    {
        fontCollection = collection;
    }
    internal void AssignFontHeader(FontCollection collection)
    {
        SetFontHeader(collection);
    }
    protected override StreamSource GetSource()
    {
        return GetSource2();
    }
    protected override FontCollectionBase GetFontCollection()
    {
        return GetFontHeader();
    }
    /// <summary>
    /// The checks run in a fixed order, so a font holding both glyf and CFF reports TrueType, and
    /// the bitmap checks are reached only when neither outline table is present.
    /// </summary>
    public override FontFormat GetFormat()
    {
        if (HasTable(FontTableTag.glyf)) return FontFormat.TrueType;
        if (HasTable(FontTableTag.CFF)) return FontFormat.OpenType;
        if (HasTable(FontTableTag.EBDT) || HasTable(FontTableTag.CBDT) || HasTable(FontTableTag.sbix)) return FontFormat.Bitmap;
        if (HasTable(FontTableTag.bhed)) return FontFormat.BitmapApple;
        return FontFormat.Unknown;
    }

    /// <summary>
    /// Returns true when the FontTableRecord2 table is missing, and otherwise returns whatever its
    /// GetHidden flag says.
    /// </summary>
    protected override bool UsesTypoMetrics()
    {
        return !(this[1330851634U] is FontTableRecord2 os2) || os2.GetHidden();
    }
    /// <summary>
    /// The typo getters read the offset fields of the FontTableRecord2 table, falling back to the
    /// hhea-based getters below, which return 0 when that table is also missing.
    /// </summary>
    internal override int GetTypoAscender()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            return os2.offsetA;
        }
        return this.GetWinAscent();
    }
    internal override int GetTypoDescender()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            return os2.offsetB;
        }
        return this.GetWinDescent();
    }
    protected override int GetTypoLineGap()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            return os2.offsetC;
        }
        return this.GetHheaLineGap();
    }
    /// <summary>
    /// Despite the Win names, the next three getters read the HorizontalHeaderTable, returning 0
    /// without it.
    /// </summary>
    protected override int GetWinAscent()
    {
        if (this[1751672161U] is HorizontalHeaderTable hhea)
        {
            return hhea.Ascender;
        }
        return 0;
    }
    protected override int GetWinDescent()
    {
        if (this[1751672161U] is HorizontalHeaderTable hhea)
        {
            return hhea.Descender;
        }
        return 0;
    }
    protected override int GetHheaLineGap()
    {
        if (this[1751672161U] is HorizontalHeaderTable hhea)
        {
            return hhea.LineGap;
        }
        return 0;
    }
    protected override int GetHheaAscender()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            return os2.countA;
        }
        return 0;
    }
    protected override int GetHheaDescender()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            return os2.countB;
        }
        return 0;
    }
    /// <summary>
    /// Extra space beyond the FontTableRecord2 extents, clamped at zero. Example: Ascender 1000,
    /// Descender -300, LineGap 200, countA 900, countB 300 gives 1000+300+200-1200 = 300; with
    /// LineGap 0 the result is 0. It needs both tables.
    /// </summary>
    protected override int GetLeading()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            HorizontalHeaderTable hhea = this[1751672161U] as HorizontalHeaderTable;
            if (hhea != null)
            {
                return Math.Max(hhea.Ascender - hhea.Descender + hhea.LineGap - (os2.countA + os2.countB), 0);
            }
        }
        return 0;
    }
    /// <summary>
    /// GetHidden picks which pair of fields is used: offsetA minus offsetB when it is set,
    /// otherwise countA plus countB. Without the FontTableRecord2 table, Ascender minus Descender
    /// from the HorizontalHeaderTable is used.
    /// </summary>
    public override int GetLineHeight()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            return os2.GetHidden() ? os2.offsetA - os2.offsetB : os2.countA + os2.countB;
        }
        return this[1751672161U] is HorizontalHeaderTable hhea ? hhea.Ascender - hhea.Descender : 0;
    }
    public override int GetAscent()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            if (!os2.GetHidden())
            {
                return os2.countA;
            }
            return os2.offsetA;
        }
        return this[1751672161U] is HorizontalHeaderTable hhea ? hhea.Ascender : 0;
    }
    /// <summary>
    /// Puts half of the leading above the baseline. With the numbers from GetLeading (countA 900,
    /// leading 300) the result is 900 + 150 = 1050. When GetHidden is set, half of offsetC is used
    /// instead.
    /// </summary>
    public override double GetBaselineOffset()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            if (os2.GetHidden())
            {
                return os2.offsetA + os2.offsetC * 0.5;
            }
            if (this[1751672161U] is HorizontalHeaderTable hhea)
            {
                return os2.countA + Math.Max(hhea.Ascender - hhea.Descender + hhea.LineGap - (os2.countA + os2.countB), 0) * 0.5;
            }
            return os2.countA;
        }
        else
        {
            if (this[1751672161U] is HorizontalHeaderTable hhea)
            {
                return hhea.Ascender + hhea.LineGap * 0.5;
            }
            return 0;
        }
    }
    /// <summary>
    /// Full line height including leading. Example: countA 900 and countB 300 give 1200, and adding
    /// the clamped gap of 300 gives 1500, the same as Ascender - Descender + LineGap whenever that
    /// is larger.
    /// </summary>
    public override int GetBottom()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            if (os2.GetHidden())
            {
                return os2.offsetA - os2.offsetB + os2.offsetC;
            }
            int bottom = os2.countA + os2.countB;
            if (this[1751672161U] is HorizontalHeaderTable hhea)
            {
                bottom += Math.Max(hhea.Ascender - hhea.Descender + hhea.LineGap - bottom, 0);
            }
            return bottom;
        }
        else
        {
            if (this[1751672161U] is HorizontalHeaderTable hhea)
            {
                return hhea.Ascender - hhea.Descender + hhea.LineGap;
            }
            return 0;
        }
    }
    /// <summary>
    /// Returns a height and reports the ascent through the out parameter. When GetFlagMid is null
    /// or false, glyf outlines with a HorizontalHeaderTable enlarge the ascent to cover the hhea
    /// line. Example: Ascender 1000, LineGap 200, Descender -300, countA 900, countB 300 gives
    /// max(900, 1000+200+300-300) = 1200 and a height of 1500.
    /// </summary>
    public override int GetMetricsWithAscent(out int ascent)
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            if (!os2.GetFlagMid().GetValueOrDefault(false))
            {
                if (this.HasTable(FontTableTag.glyf))
                {
                    if (os2.GetHidden())
                    {
                        ascent = os2.offsetA + os2.offsetC;
                        return ascent - os2.offsetB;
                    }
                    else
                    {
                        HorizontalHeaderTable hhea = this[1751672161U] as HorizontalHeaderTable;
                        if (hhea != null)
                        {
                            // A positive descender is negated so that subtracting it always adds
                            // its magnitude.
                            short descender = hhea.Descender;
                            if (descender > 0)
                            {
                                descender = (short)(-(int)descender);
                            }
                            ushort lowerExtent = os2.countB;
                            if (lowerExtent > 32767)
                            {
                                lowerExtent = (ushort)(-lowerExtent);
                            }
                            ascent = Math.Max(os2.countA, hhea.Ascender + hhea.LineGap - descender - lowerExtent);
                            return ascent + lowerExtent;
                        }
                    }
                }
                ascent = os2.countA;
                return ascent + os2.countB;
            }
            // With the flag set, the raw values go through FontFaceBase.AdjustMetrics before being
            // returned.
            int height;
            if (os2.GetHidden() && this.HasTable(FontTableTag.glyf))
            {
                ascent = os2.offsetA + os2.offsetC;
                height = ascent - os2.offsetB;
            }
            else
            {
                ascent = os2.countA;
                height = ascent + os2.countB;
            }
            FontFaceBase.AdjustMetrics(ref ascent, ref height);
            return height;
        }
        // Without the FontTableRecord2 table, the hhea values are used with the line gap counted
        // into the ascent.
        HorizontalHeaderTable hheaTable = this[1751672161U] as HorizontalHeaderTable;
        if (hheaTable != null)
        {
            ascent = hheaTable.Ascender + hheaTable.LineGap;
            return ascent - hheaTable.Descender;
        }
        // Without either table, the height is GetWeight() and the ascent is four fifths of it, in
        // integer arithmetic: 1000 gives 800, 7 gives 5.
        int weight = this.GetWeight();
        ascent = 4 * weight / 5;
        return weight;
    }
    /// <summary>
    /// Same shape as GetMetricsWithAscent but without the flag test and without LineGap in the hhea
    /// terms. When GetHidden is set, offsetC is not added either.
    /// </summary>
    public override int GetAscentAndDescent(out int ascent)
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            if (this.HasTable(FontTableTag.glyf))
            {
                if (os2.GetHidden())
                {
                    ascent = os2.offsetA;
                    return ascent - os2.offsetB;
                }
                else
                {
                    HorizontalHeaderTable hhea = this[1751672161U] as HorizontalHeaderTable;
                    if (hhea != null)
                    {
                        short descender = hhea.Descender;
                        ushort lowerExtent = os2.countB;
                        if (descender > 0)
                        {
                            descender = (short)(-descender);
                            lowerExtent = (ushort)(-lowerExtent);
                        }
                        ascent = Math.Max(os2.countA, hhea.Ascender - descender - lowerExtent);
                        return ascent + lowerExtent;
                    }
                }
            }
            ascent = os2.countA;
            return ascent + os2.countB;
        }
        HorizontalHeaderTable hheaTable = this[1751672161U] as HorizontalHeaderTable;
        int weight;
        if (hheaTable != null)
        {
            ascent = hheaTable.Ascender;
            return ascent - hheaTable.Descender;
        }
        weight = this.GetWeight();
        ascent = 4 * weight / 5;
        return weight;
    }
    /// <summary>
    /// Takes no HorizontalHeaderTable adjustment while the FontTableRecord2 table exists. The
    /// weight fallback rounds five sixths of the weight to the nearest integer: 1000 gives
    /// (int)(833.33 + 0.5) = 833.
    /// </summary>
    public override int GetFallbackMetrics(out int ascent)
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            if (os2.GetHidden())
            {
                ascent = os2.offsetA + os2.offsetC;
                return ascent - os2.offsetB;
            }
            ascent = os2.countA;
            return ascent + os2.countB;
        }
        else
        {
            if (this[1751672161U] is HorizontalHeaderTable hhea)
            {
                ascent = hhea.Ascender + hhea.LineGap;
                return ascent - hhea.Descender;
            }

            int weight = this.GetWeight();
            ascent = (int)(5.0 * weight / 6.0 + 0.5);
            return weight;
        }
    }
    public override int GetUnitsPerEm()
    {
        return this[1330851634U] is FontTableRecord2 os2 ? os2.extraB : 0;
    }
    public override int GetXHeight()
    {
        return this[1330851634U] is FontTableRecord2 os2 ? os2.extraA : 0;
    }
    public override int GetItalicAngle()
    {
        return this[1886352244U] is PostScriptTable post ? post.ItalicAngle : 0;
    }
    public override int GetUnderlinePosition()
    {
        return this[1886352244U] is PostScriptTable post ? post.UnderlinePosition : 0;
    }
    public override int GetAverageWidth()
    {
        return this[1330851634U] is FontTableRecord2 os2 ? os2.metricJ : 0;
    }
    public override int GetGlyphCount()
    {
        return this[1330851634U] is FontTableRecord2 os2 ? os2.metricI : 0;
    }
    public override bool CanEmbed()
    {
        return HasTable(FontTableTag.fvar);
    }
    public override bool IsFixedPitch()
    {
        return this[1668112752U] is CharacterMapTable cmap && cmap.IsFixedPitch();
    }
    public override bool UseWinMetrics()
    {
        return this[1330851634U] is FontTableRecord2 os2 && os2.GetFlagMid().GetValueOrDefault(false);
    }
    /// <summary>
    /// The low four bits hold the permission value. Versions 0 and 1 drop every higher bit first.
    /// For versions 0 to 2, bit 8 wins over bit 4 and the lower bits are cleared. Example: version
    /// 2 with 0x010C keeps 0x0100 and becomes 0x0108.
    /// </summary>
    public override ushort GetEmbeddingFlags()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            ushort flags = os2.style;
            if (os2.version == 0 || os2.version == 1)
            {
                flags &= 15;
            }
            if (os2.version >= 0 && os2.version <= 2)
            {
                if ((flags & 8) != 0)
                {
                    flags = (ushort)(flags & 0xFFF0 | 8);
                }
                else if ((flags & 4) != 0)
                {
                    flags = (ushort)(flags & 0xFFF0 | 4);
                }
            }
            return flags;
        }
        // Reached only when the FontTableRecord2 table is missing.
        return base.GetEmbeddingFlags();
    }
    /// <summary>
    /// The low four bits choose the permission family, and bits 0x100 and 0x200 refine it. Example:
    /// 0x0304 maps to PreviewAndPrintButNoSubsettingAndWithBitmapsOnly. Low values not listed in
    /// the switch (3, 5, 7 and others) drop out to the base result.
    /// </summary>
    public override FontEmbeddingPermission GetEmbeddingLicense()
    {
        if (this[1330851634U] is FontTableRecord2 os2)
        {
            ushort style = os2.style;
            bool noSubsetting = (style & 0x100) != 0;
            bool bitmapsOnly = (style & 0x200) != 0;
            switch (style & 0xF)
            {
                case 2:
                    return FontEmbeddingPermission.RestrictedLicense;
                case 0:
                case 1:
                    if (noSubsetting && bitmapsOnly)
                    {
                        return FontEmbeddingPermission.InstallableButNoSubsettingAndWithBitmapsOnly;
                    }
                    if (noSubsetting)
                    {
                        return FontEmbeddingPermission.InstallableButNoSubsetting;
                    }
                    if (bitmapsOnly)
                    {
                        return FontEmbeddingPermission.InstallableButWithBitmapsOnly;
                    }
                    return FontEmbeddingPermission.Installable;
                case 4:
                case 6:
                    if (noSubsetting && bitmapsOnly)
                    {
                        return FontEmbeddingPermission.PreviewAndPrintButNoSubsettingAndWithBitmapsOnly;
                    }
                    if (noSubsetting)
                    {
                        return FontEmbeddingPermission.PreviewAndPrintButNoSubsetting;
                    }
                    if (bitmapsOnly)
                    {
                        return FontEmbeddingPermission.PreviewAndPrintButWithBitmapsOnly;
                    }
                    return FontEmbeddingPermission.PreviewAndPrint;
                case 8:
                case 14:
                    if (noSubsetting && bitmapsOnly)
                    {
                        return FontEmbeddingPermission.EditableButNoSubsettingAndWithBitmapsOnly;
                    }
                    if (noSubsetting)
                    {
                        return FontEmbeddingPermission.EditableButNoSubsetting;
                    }
                    if (bitmapsOnly)
                    {
                        return FontEmbeddingPermission.EditableButWithBitmapsOnly;
                    }
                    return FontEmbeddingPermission.Editable;
            }
        }
        return base.GetEmbeddingLicense();
    }
    /// <summary>
    /// Without a CharacterMapTable the empty map is returned rather than null, so callers always
    /// get a map.
    /// </summary>
    public override CharacterMap2 GetNameTable()
    {
        if (this[1668112752U] is CharacterMapTable cmap)
        {
            return cmap.GetDefaultMap();
        }
        return CharacterMapTable.GetEmptyMap();
    }
    /// <summary>
    /// Delegates matching to the CharacterMapTable. Without one, the out map is the empty map and
    /// the result is false.
    /// </summary>
    internal override bool TryMapGlyph(ushort platformId, ushort encodingId, bool exact, out CharacterMap2 map)
    {
        if (this[1668112752U] is CharacterMapTable cmap)
        {
            return cmap.TryMapGlyph(platformId, encodingId, exact, out map);
        }
        map = CharacterMapTable.GetEmptyMap();
        return false;
    }
    /// <summary>
    /// Both segment getters and TryGetLocaOffsets return false and an empty array when the table at
    /// their tag is missing or is not of the expected type.
    /// </summary>
    internal override bool TryGetTableSegments(out ArraySegment<byte>[] segments)
    {
        if (this[1886352244U] is PostScriptTable post)
        {
            return post.TryGetSegments(out segments);
        }
        segments = Array.Empty<ArraySegment<byte>>();
        return false;
    }
    internal override bool TryGetBlockSegments(out ArraySegment<byte>[] segments)
    {
        if (this[1128678944U] is CachedMetadataReader reader)
        {
            return reader.TryGetChunks(out segments);
        }
        segments = Array.Empty<ArraySegment<byte>>();
        return false;
    }
    internal override bool TryGetLocaOffsets(out int[] offsets)
    {
        if (this[1128678944U] is CachedMetadataReader reader)
        {
            return reader.TryGetOffsets(out offsets);
        }
        offsets = Array.Empty<int>();
        return false;
    }
    public int GetTableCount()
    {
        return tables.Count;
    }
    /// <summary>
    /// Finds the slot for a tag by binary search, over the source's records when file-backed and
    /// over the tables list otherwise, so both must be sorted by tag. Returns null for an absent
    /// tag, and otherwise loads the table on demand.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FontTable this[uint tag]
    {
        get
        {
            if (!(((GetSource2() != null) ? ArrayExtensions.BinarySearch(GetSource2().Records, tag, out int index) : ListSearch.BinarySearch(tables, tag, out index))))
                return null;
            return this[index];
        }
    }
    /// <summary>
    /// Lazy loader using double-checked locking. A slot is read without the lock, then re-read
    /// under the lock on the shared GlyphCache, so two threads cannot both fill it. Only
    /// file-backed slots can be null, so GetSource2() is non-null whenever this path runs.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontTable this[int index]
    {
        get
        {
            FontTable table = tables[index];
            if (table == null)
            {
                IDictionary<ulong, FontTable> cache = GetSource2().GlyphCache;
                lock (cache)
                {
                    table = tables[index];
                    if (table == null)
                    {
                        Quad record = GetSource2().Records[index];
                        // The cache key puts the record's offset (Word2) in the high 32 bits and
                        // its tag (Word0) in the low 32 bits. Collections over the same FontFile
                        // that point at the same table data therefore reuse one FontTable
                        // instance.
                        ulong key = (ulong)record.Word2 << 32 | record.Word0;
                        if (!cache.TryGetValue(key, out table))
                        {
                            // The key is reserved with null before the table is built. A
                            // re-entrant lookup of the same key while dependencies load then finds
                            // it present instead of starting a second load.
                            cache.Add(key, null);
                            table = FontTable.CreateTable(record.Word0);
                            table.AddExtension(this);
                            try
                            {
                                IEnumerable<uint> dependencies = table.GetDependencyTags();
                                if (dependencies != null)
                                {
                                    // Every dependency must resolve through this collection and
                                    // report ShouldEmit. Otherwise the FormatException below turns
                                    // this table into the fallback.
                                    foreach (uint tag in dependencies)
                                    {
                                        FontTable dependency = this[tag];
                                        if (dependency == null || !dependency.ShouldEmit())
                                        {
                                            throw new FormatException();
                                        }
                                    }
                                }
                                // Records longer than the table's GetMaxLoadLength are not read;
                                // WriteData then gets a default reader together with the declared
                                // length.
                                if (record.Word3 <= table.GetMaxLoadLength())
                                {
                                    using PooledByteBuffer buffer = PooledByteBuffer.GetInstance();
                                    buffer.Reset();
                                    int length = ErrorText.ToInt32(record.Word3);
                                    // Rounds the length up to a multiple of four: 13 becomes 16
                                    // and 16 stays 16.
                                    buffer.EnsureCapacity(length + 3 & -4);
                                    FieldReader reader = new FieldReader(buffer);
                                    Stream stream = GetSource2().OpenStream();
                                    try
                                    {
                                        buffer.SetLength(length + 3 & -4);
                                        stream.Position = record.Word2;
                                        int read = buffer.ReadFromStream(stream, buffer.GetLength());
                                        // A short read is accepted only if it still covers the
                                        // declared length. The missing padding is then
                                        // zero-filled; a read shorter than the length is a
                                        // FormatException.
                                        if (read < buffer.GetLength())
                                        {
                                            if (read < length)
                                            {
                                                throw new FormatException();
                                            }
                                            while (buffer.GetPosition() < buffer.GetLength())
                                            {
                                                buffer.WriteByte(0);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (stream != null)
                                        {
                                            stream.Dispose();
                                        }
                                    }
                                    // Rewinds so that WriteData parses from the first table byte.
                                    buffer.SetPosition(0);
                                    table.WriteData(reader, record.Word3);
                                }
                                else
                                {
                                    table.WriteData(default, record.Word3);
                                }
                            }
                            catch (Exception exception)
                            {
                                if (ExceptionExtensions.IsFatal(exception))
                                {
                                    throw;
                                }
                                table.RemoveExtension(this);
                                table = new FixedValueSource(record.Word0);
                                table.AddExtension(this);
                            }
                            cache[key] = table;
                        }
                        else
                        {
                            // A table already in the cache is attached to this collection as well,
                            // so one instance can have several owning collections.
                            table.AddExtension(this);
                        }
                        tables[index] = table;
                    }
                }
            }
            return table;
        }
    }
    /// <summary>
    /// Returns null both when the tag is absent and when the table is not of type TTable.
    /// </summary>
    public TTable GetTable<TTable>(FontTableTag tag) where TTable : FontTable
    {
        return this[(uint)tag] as TTable;
    }
    /// <summary>
    /// Only searches the directory, so no table is loaded.
    /// </summary>
    public bool HasTable(uint tag)
    {
        return GetSource2() != null ? ArrayExtensions.BinarySearch(GetSource2().Records, tag, out var _) : ListSearch.BinarySearch(tables, tag, out var _);
    }
    public bool HasTable(FontTableTag tag)
    {
        return HasTable((uint)tag);
    }
    public FontTable CreateTable(FontTableTag tag)
    {
        return CreateTable((uint)tag);
    }
    /// <summary>
    /// The new table is attached and inserted in tag order. If the tag already exists, AddTable
    /// skips it, yet the new unattached table is still returned.
    /// </summary>
    public FontTable CreateTable(uint tag)
    {
        FontTable table = FontTable.CreateTable(tag);
        AddTable(table);
        return table;
    }
    /// <summary>
    /// Duplicate tags are ignored without error. A table is attached only when it is actually
    /// inserted at its sorted position.
    /// </summary>
    public void AddTable(FontTable table)
    {
        if (!ListSearch.BinarySearch(tables, table.GetTag(), out var placeToInsert))
        {
            table.AddExtension(this);
            tables.Insert(placeToInsert, table);
        }
    }
    /// <summary>
    /// Detaches the table only after it has left the list. Searches the tables list alone, so it
    /// returns false for an absent tag.
    /// </summary>
    public bool RemoveTable(uint tag)
    {
        if (ListSearch.BinarySearch(tables, tag, out var index))
        {
            FontTable table = tables[index];
            tables.RemoveAt(index);
            table.RemoveExtension(this);
            return true;
        }
        return false;
    }
    public bool RemoveTable(FontTableTag tag)
    {
        return RemoveTable((uint)tag);
    }
    /// <summary>
    /// The next three getters always throw a ProcessingException; this type does not return width
    /// tables.
    /// </summary>
    public override WidthTable GetOs2Table()
    {
        throw new ProcessingException(ResourceStrings.ResolveString(1898200606));
    }
    public override WidthTable GetGlyfTable()
    {
        throw new ProcessingException(ResourceStrings.ResolveString(1898200612));
    }
    public override WidthTable GetLocaTable()
    {
        throw new ProcessingException(ResourceStrings.ResolveString(1898200718));
    }
    public override FontFaceBase CreateSubset(ICollection<ushort> glyphs)
    {
        return SubsetGlyphs(null, glyphs);
    }
    /// <summary>
    /// Passes false as the last WriteFont argument, where WriteTables passes true.
    /// </summary>
    public override void WriteSubset(Stream stream, bool subset, ICollection<int> glyphs)
    {
        WriteFont(stream, subset, glyphs, false);
    }
    /// <summary>
    /// When a COLR table is present, the caller's glyph list is replaced by every index from 0 to
    /// GetStyle() - 1.
    /// </summary>
    internal void WriteTables(Stream stream, ICollection<int> glyphs)
    {
        WriteFont(stream, false, HasTable(FontTableTag.COLR) ? CreateIndexList(GetStyle()) : glyphs, true);
    }
    /// <summary>
    /// Example: a count of 3 gives [0, 1, 2]; zero or a negative count gives an empty list.
    /// </summary>
    private static List<int> CreateIndexList(int count)
    {
        List<int> list = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            list.Add(i);
        }
        return list;
    }
    /// <summary>
    /// With any bitmap table present, or when ErrorText.GetSubsetTags returns null, no filter is
    /// applied. Every tag except 1146308935 is then yielded, each paired with true, in directory
    /// order.
    /// </summary>
    private IEnumerable<KeyValuePair<uint, bool>> GetSubsetTableTags()
    {
        IEnumerable<uint> enumerable = HasTable(FontTableTag.EBDT) || HasTable(FontTableTag.CBDT) || HasTable(FontTableTag.sbix) || HasTable(FontTableTag.bhed) ? null : ErrorText.GetSubsetTags(GetFormat());
        HashSet<uint> hashSet = ((enumerable == null) ? null : new HashSet<uint>(enumerable));
        int count = ((GetSource2() != null) ? GetSource2().Records.Length : tables.Count);
        for (int i = 0; i < count; i++)
        {
            uint tag = ((GetSource2() != null) ? GetSource2().Records[i].Word0 : tables[i].GetTag());
            if (tag != 1146308935 && (hashSet == null || hashSet.Contains(tag)))
            {
                yield return new KeyValuePair<uint, bool>(tag, true);
            }
        }
    }
    /// <summary>
    /// With null tags, every table is enumerated, which loads each one. Otherwise only listed keys
    /// that are present are copied, and missing tags are skipped. The result is always a new
    /// in-memory collection.
    /// </summary>
    public FontTableCollection SubsetGlyphs(IEnumerable<KeyValuePair<uint, bool>> tags, ICollection<ushort> glyphs)
    {
        FontTableCollection subset = new();
        if (tags != null)
        {
            foreach (KeyValuePair<uint, bool> item in tags)
            {
                FontTable table = this[item.Key];
                if (table != null)
                {
                    subset.CopyTable(table, glyphs);
                }
            }
        }
        else
        {
            foreach (FontTable table in this)
            {
                subset.CopyTable(table, glyphs);
            }
        }
        return subset;
    }
    /// <summary>
    /// Runs on the subset. A tag already present is skipped, so shared dependencies are copied once
    /// and tables reached twice are not duplicated.
    /// </summary>
    private void CopyTable(FontTable table, ICollection<ushort> glyphs)
    {
        FontTable copy = this[table.GetTag()];
        if (copy == null)
        {
            IEnumerable<uint> dependencies = table.GetDependencyTags();
            if (dependencies != null)
            {
                // Dependencies are fetched from the source table's own collection (GetExtension)
                // and copied first, so they exist in the subset before the dependent table is
                // built.
                foreach (uint key in dependencies)
                {
                    FontTable dependency = table.GetExtension()[key];
                    CopyTable(dependency, glyphs);
                }
            }
            copy = table.CreateSubset(glyphs);
            AddTable(copy);
            // Runs after AddTable, so the copy is already attached to this collection when it
            // fills itself from the source table.
            copy.SubsetGlyphs(table, glyphs);
        }
    }
    /// <summary>
    /// Table data is written first, starting after space reserved for the 12-byte header and a
    /// 16-byte record per table: 10 tables start at 12 + 160 = 172. The directory is then written
    /// at position 0.
    /// </summary>
    public override void Save(Stream stream)
    {
        stream.Position = 12 + (GetTableCount() << 4);
        Quad[] records = LoadTableRecords(stream, null);
        stream.Position = 0L;
        using (PooledByteBuffer buffer = PooledByteBuffer.GetInstance())
        {
            buffer.Reset();
            buffer.SetLength(12 + (records.Length << 4));
            WriteTableDirectory(records, new PackedWriter(buffer));
            buffer.SetPosition(0);
            buffer.WriteToStream(stream, buffer.GetLength());
            UpdateChecksumAdjustment(stream, records, buffer);
        }
    }
    /// <summary>
    /// Writes the header, built from the format's version value and a search range derived from the
    /// record count, followed by each record in array order, that is in tag order.
    /// </summary>
    internal void WriteTableDirectory(Quad[] records, PackedWriter writer)
    {
        new FontDirectoryHeader(ErrorText.GetSfntVersion(GetFormat()), ErrorText.GetSearchRange(records.Length)).Write(writer);
        for (int i = 0; i < records.Length; i++)
        {
            records[i].Write(writer);
        }
    }
    /// <summary>
    /// Runs only when one of the two head tags is present. By then LoadTableRecords has loaded
    /// every slot, so the list search and this[index] see real tables, and index also addresses the
    /// matching record.
    /// </summary>
    private void UpdateChecksumAdjustment(Stream stream, Quad[] records, PooledByteBuffer buffer)
    {
        if (ListSearch.BinarySearch(tables, 1751474532u, out var index) || ListSearch.BinarySearch(tables, 1651008868u, out index))
        {
            buffer.SetPosition(0);
            // The total is the checksum of the directory bytes held in the buffer plus each
            // table's recorded checksum (Word1).
            int checksum = buffer.ComputeChecksum(false);
            for (int i = 0; i < records.Length; i++)
            {
                checksum += (int)records[i].Word1;
            }
            uint adjustment = (uint)(-1313820742 - checksum);
            ((FontHeadTable)this[index]).CheckSumAdjustment = adjustment;
            buffer.SetPosition(0);
            buffer.SetLength(4);
            new PackedWriter(buffer).WriteUInt32AsInt32(adjustment);
            buffer.SetPosition(0);
            stream.Position = records[index].Word2 + 8u;
            buffer.WriteToStream(stream, 4);
        }
    }
    /// <summary>
    /// Returns records indexed like the table slots, in tag order, while the stream receives table
    /// data in the order given by ErrorText.GetTableOrder. Preferred tags go first, then any slot
    /// whose record tag is still 0, in index order. A null order simply writes everything in index
    /// order.
    /// </summary>
    internal Quad[] LoadTableRecords(Stream stream, IDictionary<FontTable, Quad> written)
    {
        Quad[] array = new Quad[GetTableCount()];
        int count = 0;
        IEnumerable<uint> enumerable = ErrorText.GetTableOrder(GetFormat());
        if (enumerable != null)
        {
            foreach (uint item in enumerable)
            {
                // Stops early once every slot has been written, so extra entries in the order list
                // are ignored.
                if (count >= array.Length)
                {
                    break;
                }
                if (((GetSource2() != null) ? ArrayExtensions.BinarySearch(GetSource2().Records, item, out int value) : ListSearch.BinarySearch(tables, item, out value)))
                {
                    array[value] = WriteTable(this[value], stream, written);
                    count++;
                }
            }
        }
        if (count < array.Length)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Word0 == 0)
                {
                    array[i] = WriteTable(this[i], stream, written);
                }
            }
        }
        return array;
    }
    /// <summary>
    /// When written is given, a table already written reuses its earlier record, offset included,
    /// and no bytes are emitted again.
    /// </summary>
    private static Quad WriteTable(FontTable table, Stream stream, IDictionary<FontTable, Quad> written)
    {
        if (written == null || !written.TryGetValue(table, out var value))
        {
            using (PooledByteBuffer buffer = PooledByteBuffer.GetInstance())
            {
                buffer.Reset();
                PackedWriter writer = new PackedWriter(buffer);
                // BuildTable reports the unpadded length, which goes into the record, while the
                // buffer padded to alignment is what reaches the stream.
                uint length = table.BuildTable(writer, out uint? knownChecksum);
                uint checksum;
                if (!knownChecksum.HasValue)
                {
                    buffer.PadToAlignment();
                    buffer.SetPosition(0);
                    // The two head tags pass true to ComputeChecksum, and all other tables pass
                    // false.
                    checksum = (uint)buffer.ComputeChecksum(table.GetTag() == 1751474532 || table.GetTag() == 1651008868);
                }
                else
                {
                    checksum = knownChecksum.GetValueOrDefault();
                }
                // The record offset is the stream position just before this table's bytes are
                // written.
                uint offset = ErrorText.ToUInt32(stream.Position);
                buffer.SetPosition(0);
                buffer.WriteToStream(stream, buffer.GetLength());
                value = new Quad(table.GetTag(), checksum, offset, length);
            }
            if (written != null)
            {
                written.Add(table, value);
            }
        }
        return value;
    }

    FontTableCollection IElementCollection.GetNode()
    {
        return this;
    }

    IEnumerable<FontTableCollection> IElementCollection.GetChildren()
    {
        yield return this;
    }

    /// <summary>
    /// Adding a node never modifies this collection; a new AidList holding this collection and the
    /// node is returned.
    /// </summary>
    IElementCollection IElementCollection.AddNode(FontTableCollection node)
    {
        AidList list = new AidList();
        list.Add(this);
        list.Add(node);
        return list;
    }

    /// <summary>
    /// Always returns null, whatever node is given.
    /// </summary>
    IElementCollection IElementCollection.RemoveNode(FontTableCollection node)
    {
        return null;
    }

    /// <summary>
    /// Reports read-only for file-backed collections, meaning those with a source.
    /// </summary>
    bool ICollection<FontTable>.IsReadOnly => GetSource2() != null;
    int ICollection<FontTable>.Count => GetTableCount();

    void ICollection<FontTable>.Add(FontTable item)
    {
        AddTable(item);
    }

    /// <summary>
    /// Removes only the exact instance stored at its tag, so a different table with the same tag is
    /// left in place and false is returned.
    /// </summary>
    bool ICollection<FontTable>.Remove(FontTable item)
    {
        if (item == null || this[item.GetTag()] != item)
        {
            return false;
        }
        return RemoveTable(item.GetTag());
    }

    /// <summary>
    /// Removes from the end of the list until the count reaches zero, detaching each table.
    /// </summary>
    void ICollection<FontTable>.Clear()
    {
        while (GetTableCount() > 0)
        {
            RemoveTable(tables[tables.Count - 1].GetTag());
        }
    }

    bool ICollection<FontTable>.Contains(FontTable item)
    {
        return item != null && this[item.GetTag()] == item;
    }

    /// <summary>
    /// Enumerates this collection, so every table is loaded in tag order before being copied.
    /// </summary>
    void ICollection<FontTable>.CopyTo(FontTable[] array, int arrayIndex)
    {
        foreach (FontTable item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    /// <summary>
    /// The count is taken once at the start, and each slot is read through the lazy indexer.
    /// Enumerating a file-backed collection therefore loads every table in tag order.
    /// </summary>
    IEnumerator<FontTable> IEnumerable<FontTable>.GetEnumerator()
    {
        int i = 0;
        int tableCount = GetTableCount();
        while (i < tableCount)
        {
            yield return this[i];
            i++;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        int i = 0;
        int tableCount = GetTableCount();
        while (i < tableCount)
        {
            yield return this[i];
            i++;
        }
    }
}
