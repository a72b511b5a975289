/// <summary>
/// Maps a file name's extension to one of a fixed set of MediaType values, reads glyph lookup data
/// and offset-addressed record lists through a big-endian reader, repositions a stream before
/// handing record reads to a source, and turns an element-described package into an in-memory ZIP
/// that GemBox.Document then loads. The binary readers follow one pattern. A reader is placed at a
/// table's start, a header of 16-bit values is read in order, and the offsets in it are then
/// followed relative to that start, so the header is consumed before any nested table is read.
/// DocxPackager runs in a fixed order: parts are written one entry at a time, the content-types
/// entry goes last, and the archive is closed before the buffer is rewound and loaded.
/// </summary>
internal static class FileFormatRegistry
{
    /// <summary>
    /// The extension is upper-cased with the invariant culture, so matching ignores letter case.
    /// The tests run top to bottom and the first equal key wins. Several keys return the same
    /// field, so the mapping is many-to-one: four return ExtensionFormat09, and two each return
    /// ExtensionFormat02, 20, 24, 75, 78 and 81. A name whose extension matches no key falls
    /// through to ExtensionFormatUnknown rather than throwing.
    /// </summary>
    internal static MediaType FormatFromExtension(string fileName)
    {
        // Path.GetExtension keeps the leading dot, so a key can only match if it is stored in the
        // same dotted, upper-cased form.
        string extension = System.IO.Path.GetExtension(fileName).ToUpperInvariant();

        if (extension == ResourceStrings.GetString(-1865057603))
        {
            return ExtensionFormat07;
        }

        if (extension == ResourceStrings.GetString(-1865057632))
        {
            return ExtensionFormat09;
        }

        if (extension == ResourceStrings.GetString(-1865349418))
        {
            return ExtensionFormat01;
        }

        if (extension == ResourceStrings.GetString(-1865349413))
        {
            return ExtensionFormat08;
        }

        if (extension == ResourceStrings.GetString(-1865057351))
        {
            return ExtensionFormat73;
        }

        if (extension == ResourceStrings.GetString(-1865057362))
        {
            return ExtensionFormat84;
        }

        if (extension == ResourceStrings.GetString(-1865057389))
        {
            return ExtensionFormat55;
        }

        if (extension == ResourceStrings.GetString(-1865057384))
        {
            return ExtensionFormat04;
        }

        if (extension == ResourceStrings.GetString(-1865050827))
        {
            return ExtensionFormat05;
        }

        if (extension == ResourceStrings.GetString(-1865051959))
        {
            return ExtensionFormat53;
        }

        if (extension == ResourceStrings.GetString(-1865057395))
        {
            return ExtensionFormat36;
        }

        if (extension == ResourceStrings.GetString(-1865349475))
        {
            return ExtensionFormat02;
        }

        if (extension == ResourceStrings.GetString(-1864909217))
        {
            return ExtensionFormat19;
        }

        if (extension == ResourceStrings.GetString(-1864909239))
        {
            return ExtensionFormat24;
        }

        if (extension == ResourceStrings.GetString(-1865057294))
        {
            return ExtensionFormat41;
        }

        if (extension == ResourceStrings.GetString(-1864909244))
        {
            return ExtensionFormat20;
        }

        if (extension == ResourceStrings.GetString(-1865050664))
        {
            return ExtensionFormat69;
        }

        if (extension == ResourceStrings.GetString(-1865057305))
        {
            return ExtensionFormat78;
        }

        if (extension == ResourceStrings.GetString(-1865052021))
        {
            return ExtensionFormat49;
        }

        if (extension == ResourceStrings.GetString(-1864909200))
        {
            return ExtensionFormat22;
        }

        if (extension == ResourceStrings.GetString(-1864909149))
        {
            return ExtensionFormat23;
        }

        if (extension == ResourceStrings.GetString(-1865057300))
        {
            return ExtensionFormat25;
        }

        if (extension == ResourceStrings.GetString(-1865057327))
        {
            return ExtensionFormat09;
        }

        if (extension == ResourceStrings.GetString(-1865050697))
        {
            return ExtensionFormat76;
        }

        if (extension == ResourceStrings.GetString(-1865057338))
        {
            return ExtensionFormat62;
        }

        if (extension == ResourceStrings.GetString(-1865051108))
        {
            return ExtensionFormat81;
        }

        if (extension == ResourceStrings.GetString(-1865349469))
        {
            return ExtensionFormat51;
        }

        if (extension == ResourceStrings.GetString(-1865057333))
        {
            return ExtensionFormat83;
        }

        if (extension == ResourceStrings.GetString(-1865057744))
        {
            return ExtensionFormat80;
        }

        if (extension == ResourceStrings.GetString(-1865349385))
        {
            return ExtensionFormat43;
        }

        if (extension == ResourceStrings.GetString(-1865050212))
        {
            return ExtensionFormat44;
        }

        if (extension == ResourceStrings.GetString(-1865050622))
        {
            return ExtensionFormat45;
        }

        if (extension == ResourceStrings.GetString(-1865057755))
        {
            return ExtensionFormat46;
        }

        if (extension == ResourceStrings.GetString(-1865349407))
        {
            return ExtensionFormat34;
        }

        if (extension == ResourceStrings.GetString(-1865051506))
        {
            return ExtensionFormat47;
        }

        if (extension == ResourceStrings.GetString(-1865057750))
        {
            return ExtensionFormat60;
        }

        if (extension == ResourceStrings.GetString(-1865057761))
        {
            return ExtensionFormat54;
        }

        if (extension == ResourceStrings.GetString(-1865057788))
        {
            return ExtensionFormat09;
        }

        if (extension == ResourceStrings.GetString(-1865349441))
        {
            return ExtensionFormat02;
        }

        if (extension == ResourceStrings.GetString(-1864909288))
        {
            return ExtensionFormat20;
        }

        if (extension == ResourceStrings.GetString(-1864909300))
        {
            return ExtensionFormat24;
        }

        if (extension == ResourceStrings.GetString(-1865057783))
        {
            return ExtensionFormat78;
        }

        if (extension == ResourceStrings.GetString(-1865051202))
        {
            return ExtensionFormat48;
        }

        if (extension == ResourceStrings.GetString(-1865051864))
        {
            return ExtensionFormat50;
        }

        if (extension == ResourceStrings.GetString(-1865349521))
        {
            return ExtensionFormat52;
        }

        if (extension == ResourceStrings.GetString(-1865057667))
        {
            return ExtensionFormat42;
        }

        if (extension == ResourceStrings.GetString(-1865057695))
        {
            return ExtensionFormat09;
        }

        if (extension == ResourceStrings.GetString(-1865057707))
        {
            return ExtensionFormat33;
        }

        if (extension == ResourceStrings.GetString(-1865057701))
        {
            return ExtensionFormat75;
        }

        if (extension == ResourceStrings.GetString(-1865057727))
        {
            return ExtensionFormat75;
        }

        if (extension == ResourceStrings.GetString(-1865057609))
        {
            return ExtensionFormat81;
        }

        // Reached only when every key above differs from the extension.
        return ExtensionFormatUnknown;
    }

    /// <summary>
    /// Each field is filled once, during type initialization and in declaration order, by
    /// converting a looked-up resource string to MediaType. The lookup method hands back these
    /// shared values instead of building new ones.
    /// </summary>
    public static readonly MediaType ExtensionFormat01 = (MediaType)ResourceStrings.GetString(-1865294847);
    public static readonly MediaType ExtensionFormat02 = (MediaType)ResourceStrings.GetString(-1865050397);
    public static readonly MediaType ExtensionFormat03 = (MediaType)ResourceStrings.GetString(-1865055766);
    public static readonly MediaType ExtensionFormat04 = (MediaType)ResourceStrings.GetString(-1865055781);
    public static readonly MediaType ExtensionFormat05 = (MediaType)ResourceStrings.GetString(-1865050428);
    public static readonly MediaType ExtensionFormat06 = (MediaType)ResourceStrings.GetString(-1865055796);
    public static readonly MediaType ExtensionFormat07 = (MediaType)ResourceStrings.GetString(-1865056218);
    public static readonly MediaType ExtensionFormat08 = (MediaType)ResourceStrings.GetString(-1864972934);
    public static readonly MediaType ExtensionFormat09 = (MediaType)ResourceStrings.GetString(-1865056235);
    public static readonly MediaType ExtensionFormat10 = (MediaType)ResourceStrings.GetString(-1865056255);
    public static readonly MediaType ExtensionFormat11 = (MediaType)ResourceStrings.GetString(-1865056133);
    public static readonly MediaType ExtensionFormat12 = (MediaType)ResourceStrings.GetString(-1865056161);
    public static readonly MediaType ExtensionFormat13 = (MediaType)ResourceStrings.GetString(-1865056073);
    public static readonly MediaType ExtensionFormat14 = (MediaType)ResourceStrings.GetString(-1865056096);
    public static readonly MediaType ExtensionFormat15 = (MediaType)ResourceStrings.GetString(-1865056121);
    public static readonly MediaType ExtensionFormat16 = (MediaType)ResourceStrings.GetString(-1865056016);
    public static readonly MediaType ExtensionFormat17 = (MediaType)ResourceStrings.GetString(-1865347289);
    public static readonly MediaType ExtensionFormat18 = (MediaType)ResourceStrings.GetString(-1865056042);
    public static readonly MediaType ExtensionFormat19 = (MediaType)ResourceStrings.GetString(-1865275222);
    public static readonly MediaType ExtensionFormat20 = (MediaType)ResourceStrings.GetString(-1865273945);
    public static readonly MediaType ExtensionFormat21 = (MediaType)ResourceStrings.GetString(-1865273962);
    public static readonly MediaType ExtensionFormat22 = (MediaType)ResourceStrings.GetString(-1865276043);
    public static readonly MediaType ExtensionFormat23 = (MediaType)ResourceStrings.GetString(-1865056064);
    public static readonly MediaType ExtensionFormat24 = (MediaType)ResourceStrings.GetString(-1865278036);
    public static readonly MediaType ExtensionFormat25 = (MediaType)ResourceStrings.GetString(-1865054416);
    /// <summary>
    /// This is the value the lookup method returns when no extension key matches.
    /// </summary>
    public static readonly MediaType ExtensionFormatUnknown = (MediaType)ResourceStrings.GetString(-1865054447);
    public static readonly MediaType ExtensionFormat27 = (MediaType)ResourceStrings.GetString(-1865054350);
    public static readonly MediaType ExtensionFormat28 = (MediaType)ResourceStrings.GetString(-1865054379);
    public static readonly MediaType ExtensionFormat29 = (MediaType)ResourceStrings.GetString(-1865054282);
    public static readonly MediaType ExtensionFormat30 = (MediaType)ResourceStrings.GetString(-1865054316);
    public static readonly MediaType ExtensionFormat31 = (MediaType)ResourceStrings.GetString(-1865054327);
    public static readonly MediaType ExtensionFormat32 = (MediaType)ResourceStrings.GetString(-1865054228);
    public static readonly MediaType ExtensionFormat33 = (MediaType)ResourceStrings.GetString(-1865054267);
    public static readonly MediaType ExtensionFormat34 = (MediaType)ResourceStrings.GetString(-1864894859);
    public static readonly MediaType ExtensionFormat35 = (MediaType)ResourceStrings.GetString(-1865054664);
    public static readonly MediaType ExtensionFormat36 = (MediaType)ResourceStrings.GetString(-1865054693);
    public static readonly MediaType ExtensionFormat37 = (MediaType)ResourceStrings.GetString(-1864910762);
    public static readonly MediaType ExtensionFormat38 = (MediaType)ResourceStrings.GetString(-1865054607);
    public static readonly MediaType ExtensionFormat39 = (MediaType)ResourceStrings.GetString(-1865054634);
    public static readonly MediaType ExtensionFormat40 = (MediaType)ResourceStrings.GetString(-1865054646);
    public static readonly MediaType ExtensionFormat41 = (MediaType)ResourceStrings.GetString(-1865054560);
    public static readonly MediaType ExtensionFormat42 = (MediaType)ResourceStrings.GetString(-1865054566);
    public static readonly MediaType ExtensionFormat43 = (MediaType)ResourceStrings.GetString(-1864960169);
    public static readonly MediaType ExtensionFormat44 = (MediaType)ResourceStrings.GetString(-1865050303);
    public static readonly MediaType ExtensionFormat45 = (MediaType)ResourceStrings.GetString(-1865050168);
    public static readonly MediaType ExtensionFormat46 = (MediaType)ResourceStrings.GetString(-1865054479);
    public static readonly MediaType ExtensionFormat47 = (MediaType)ResourceStrings.GetString(-1865389871);
    public static readonly MediaType ExtensionFormat48 = (MediaType)ResourceStrings.GetString(-1865023457);
    public static readonly MediaType ExtensionFormat49 = (MediaType)ResourceStrings.GetString(-1865388247);
    public static readonly MediaType ExtensionFormat50 = (MediaType)ResourceStrings.GetString(-1865051400);
    public static readonly MediaType ExtensionFormat51 = (MediaType)ResourceStrings.GetString(-1865388238);
    public static readonly MediaType ExtensionFormat52 = (MediaType)ResourceStrings.GetString(-1865049016);
    public static readonly MediaType ExtensionFormat53 = (MediaType)ResourceStrings.GetString(-1865051926);
    public static readonly MediaType ExtensionFormat54 = (MediaType)ResourceStrings.GetString(-1865054513);
    public static readonly MediaType ExtensionFormat55 = (MediaType)ResourceStrings.GetString(-1865054935);
    public static readonly MediaType ExtensionFormat56 = (MediaType)ResourceStrings.GetString(-1865054850);
    public static readonly MediaType ExtensionFormat57 = (MediaType)ResourceStrings.GetString(-1865054906);
    public static readonly MediaType ExtensionFormat58 = (MediaType)ResourceStrings.GetString(-1865054786);
    public static readonly MediaType ExtensionFormat59 = (MediaType)ResourceStrings.GetString(-1865054828);
    public static readonly MediaType ExtensionFormat60 = (MediaType)ResourceStrings.GetString(-1865054729);
    public static readonly MediaType ExtensionFormat61 = (MediaType)ResourceStrings.GetString(-1865054765);
    public static readonly MediaType ExtensionFormat62 = (MediaType)ResourceStrings.GetString(-1865055177);
    public static readonly MediaType ExtensionFormat63 = (MediaType)ResourceStrings.GetString(-1865055212);
    public static readonly MediaType ExtensionFormat64 = (MediaType)ResourceStrings.GetString(-1865055220);
    public static readonly MediaType ExtensionFormat65 = (MediaType)ResourceStrings.GetString(-1865055136);
    public static readonly MediaType ExtensionFormat66 = (MediaType)ResourceStrings.GetString(-1865055168);
    public static readonly MediaType ExtensionFormat67 = (MediaType)ResourceStrings.GetString(-1865055048);
    public static readonly MediaType ExtensionFormat68 = (MediaType)ResourceStrings.GetString(-1865055082);
    public static readonly MediaType ExtensionFormat69 = (MediaType)ResourceStrings.GetString(-1865055098);
    public static readonly MediaType ExtensionFormat70 = (MediaType)ResourceStrings.GetString(-1865050781);
    public static readonly MediaType ExtensionFormat71 = (MediaType)ResourceStrings.GetString(-1865050736);
    public static readonly MediaType ExtensionFormat72 = (MediaType)ResourceStrings.GetString(-1865054986);
    public static readonly MediaType ExtensionFormat73 = (MediaType)ResourceStrings.GetString(-1865055005);
    public static readonly MediaType ExtensionFormat74 = (MediaType)ResourceStrings.GetString(-1865055010);
    public static readonly MediaType ExtensionFormat75 = (MediaType)ResourceStrings.GetString(-1865055031);
    public static readonly MediaType ExtensionFormat76 = (MediaType)ResourceStrings.GetString(-1865057492);
    public static readonly MediaType ExtensionFormat77 = (MediaType)ResourceStrings.GetString(-1865057529);
    public static readonly MediaType ExtensionFormat78 = (MediaType)ResourceStrings.GetString(-1865050647);
    public static readonly MediaType ExtensionFormat79 = (MediaType)ResourceStrings.GetString(-1865057418);
    public static readonly MediaType ExtensionFormat80 = (MediaType)ResourceStrings.GetString(-1865051135);
    public static readonly MediaType ExtensionFormat81 = (MediaType)ResourceStrings.GetString(-1865051102);
    public static readonly MediaType ExtensionFormat82 = (MediaType)ResourceStrings.GetString(-1865057434);
    public static readonly MediaType ExtensionFormat83 = (MediaType)ResourceStrings.GetString(-1865057451);
    public static readonly MediaType ExtensionFormat84 = (MediaType)ResourceStrings.GetString(-1865057458);
}

internal static class OpenTypeLookups
{
    /// <summary>
    /// Seeks to the subtable start and reads its first 16-bit value as a format selector. Only 1
    /// leads to a parsed ContextualSubstitution; every other value yields a RejectingPolicy, so an
    /// unrecognized format does not throw here. The reader is left just past the selector, which is
    /// where ContextualSubstitution.Read begins reading its header.
    /// </summary>
    public static StreamFilterBase Create(BigEndianReader reader, long offset, EffectContext context)
    {
        reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
        StreamFilterBase lookup;
        if (reader.ReadEnumUInt16() == 1)
        {
            lookup = OpenTypeLookups.ContextualSubstitution.Read(reader, offset, context);
        }
        else
        {
            lookup = new RejectingPolicy();
        }
        
        return lookup;
    }

    /// <summary>
    /// Holds two coverage tables and two record tables from one subtable. Apply uses them to find
    /// an earlier base glyph for a covered mark glyph and to pass the matching anchor to
    /// PatternChecks.Attach.
    /// </summary>
    internal sealed class ContextualSubstitution : StreamFilterBase
    {
        /// <summary>
        /// The coverage index of a mark glyph selects its entry in markRecords, and the coverage
        /// index of a base glyph selects its entry in baseRecords, so each coverage table and its
        /// record table must list items in the same order.
        /// </summary>
        private readonly CoverageTable markCoverage;
        private readonly CoverageTable baseCoverage;
        private readonly RecordTable2 markRecords;
        private readonly RecordTable3 baseRecords;

        public ContextualSubstitution(CoverageTable markCoverage, CoverageTable baseCoverage, RecordTable2 markRecords, RecordTable3 baseRecords, EffectContext context) :
            base(context)
        {
            this.markCoverage = markCoverage;
            this.baseCoverage = baseCoverage;
            this.markRecords = markRecords;
            this.baseRecords = baseRecords;
        }

        /// <summary>
        /// Must be called with the reader placed right after the format value, because the five
        /// header fields are read one after another without seeking. Offset is the subtable start,
        /// and each stored offset is added to it: a subtable at 1000 whose mark coverage field is
        /// 12 has that coverage table read at 1012. The whole header is read before any nested
        /// table, because those tables are read from positions of their own.
        /// </summary>
        public static OpenTypeLookups.ContextualSubstitution Read(BigEndianReader reader, long offset, EffectContext context)
        {
            ushort markCoverageOffset = reader.ReadUInt16Value();
            ushort baseCoverageOffset = reader.ReadUInt16Value();
            ushort classCount = reader.ReadEnumUInt16();
            ushort markRecordsOffset = reader.ReadUInt16Value();
            ushort baseRecordsOffset = reader.ReadUInt16Value();
            CoverageTable markCoverage = CoverageTable.Read(reader, offset + markCoverageOffset);
            CoverageTable baseCoverage = CoverageTable.Read(reader, offset + baseCoverageOffset);
            RecordTable2 markRecords = new RecordTable2(reader, offset + markRecordsOffset);
            // classCount sits between the coverage offsets and the record offsets in the header,
            // and only the base record table receives it.
            RecordTable3 baseRecords = new RecordTable3(reader, offset + baseRecordsOffset, classCount);
            return new OpenTypeLookups.ContextualSubstitution(markCoverage, baseCoverage, markRecords, baseRecords, context);
        }

        /// <summary>
        /// Returns true only when the glyph at index is covered as a mark, an eligible earlier
        /// glyph exists, and that glyph is covered as a base. Each other path returns false before
        /// Attach is called.
        /// </summary>
        public override bool Apply(
            GlyphContext context,
            ElementInfo element,
            RenderOptions2 glyphs,
            CaptureSet captures,
            int index,
            int count)
        {
            ushort glyphId = glyphs[index].GetGlyphId();
            // Glyph id 0 is rejected before any coverage lookup.
            if (glyphId == 0)
            {
                return false;
            }
            
            int markIndex = this.markCoverage.IndexOf(glyphId);
            // IndexOf gives -1 for an uncovered glyph. Otherwise the index is kept to pick the
            // mark record later.
            if (markIndex == -1)
            {
                return false;
            }
            
            // The loop decrements before testing, so the search starts at index - 1. It stops at
            // the first glyph that ShouldSkip lets through and whose start index is zero or less.
            // For example, with index 3, if glyph 2 is skipped and glyph 1 passes, baseIndex ends
            // at 1. If no glyph passes, the loop exits with baseIndex equal to -1.
            int baseIndex = index;
            TextRunStyle run;
            while ((baseIndex = baseIndex - 1) >= 0)
            {
                run = glyphs[baseIndex];
                if (!PatternChecks.ShouldSkip(context, run.GetGlyphId(), run) && run.GetStartIndex() <= 0)
                {
                    break;
                }
            }
            
            // A value of -1 means no eligible earlier glyph was found, including when the mark is
            // at index 0.
            if (baseIndex < 0)
            {
                return false;
            }
            
            ushort baseGlyphId = glyphs[baseIndex].GetGlyphId();
            // This index selects a base record, not a glyph position.
            int baseCoverageIndex = this.baseCoverage.IndexOf(baseGlyphId);
            if (baseCoverageIndex < 0)
            {
                return false;
            }
            
            // The mark record's ObjectId chooses which of the base record's anchors is used, so
            // one base can offer different anchors to different marks. For example, with markIndex
            // 2 whose record has ObjectId 1, and baseCoverageIndex 0, the anchor is element 1 of
            // the first base record's anchors.
            EmbeddedRecord markRecord = this.markRecords.GetItems()[markIndex];
            ShapeGeometry2 anchor = this.baseRecords.GetRecords()[baseCoverageIndex].GetAnchors()[(int)markRecord.ObjectId()];
            // Attach receives both glyph positions, the chosen anchor and the mark record; true is
            // returned once it completes.
            PatternChecks.Attach(context, glyphs, index, anchor, markRecord, baseIndex);
            return true;
        }
    }
}

/// <summary>
/// Holds PatternEntry objects read through a table of 16-bit offsets.
/// </summary>
internal sealed class RecordList
{
    private readonly PatternEntry[] records;

    private RecordList(PatternEntry[] records)
    {
        this.records = records;
    }

    /// <summary>
    /// Returns the stored array itself, so any change a caller makes is seen by every other user of
    /// this list.
    /// </summary>
    public PatternEntry[] Records()
    {
        return this.records;
    }

    /// <summary>
    /// The layout is a 16-bit count followed by that many 16-bit offsets, each relative to offset.
    /// All offsets are read into a pooled buffer first, so the whole offset table is consumed
    /// before PatternEntry.Read is sent to any entry's position. For example, at offset 200 with
    /// count 2 and offsets 6 and 20, the entries are read at 206 and 220. A count of 0 gives an
    /// empty array.
    /// </summary>
    public static RecordList Read(BigEndianReader reader, long offset)
    {
        reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
        ushort length = reader.ReadEnumUInt16();
        System.Span<ushort> span;
        int j;
        PatternEntry[] array;
        RecordList result;
        PooledSpanBuffer<ushort> buffer = new PooledSpanBuffer<ushort>(length);
        try
        {
            span = buffer.GetSpan();
            reader.ReadUInt16Into(span);
            array = new PatternEntry[length];
            for (j = 0; j < array.Length; j++)
            {
                array[j] = PatternEntry.Read(reader, offset + span[j]);
            }
            
            result = new RecordList(array);
        }
        finally
        {
            // The pooled buffer is released even when an entry read throws. By this point every
            // offset has already been used, so nothing refers to the buffer afterwards.
            buffer.Dispose();
        }
        
        return result;
    }
}

/// <summary>
/// Passes each read to a RecordSource, along with the callback given at construction, the base
/// class's stream and the caller's writer.
/// </summary>
internal sealed class StreamBackedRecordReader : StreamWriterBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RecordSource source;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Action<System.Collections.Generic.List<RecordSource.Entry>> onEntries;

    public StreamBackedRecordReader(
        RecordSource source,
        System.Action<System.Collections.Generic.List<RecordSource.Entry>> onEntries,
        WriteContext context,
        System.IO.Stream stream) :
        base(context, stream)
    {
        this.source = source;
        this.onEntries = onEntries;
    }

    internal override uint ReadNext(OffsetWriter2 writer, out uint? result)
    {
        // Setting Position from Context.Offset on every call makes each read start at the
        // context's offset, wherever earlier use of the stream left it. The stream must therefore
        // support seeking.
        this.Stream.Position = (long)this.Context.Offset;
        return this.source.ReadNext(this.onEntries, this.Stream, writer, out result);
    }
}

/// <summary>
/// Has only static work; the instance constructor does nothing.
/// </summary>
internal sealed class DocxPackager
{
    public DocxPackager()
    {
    }
    /// <summary>
    /// Builds a ZIP package from input in a MemoryStream, rewinds it, and loads it under name with
    /// the default DOCX options. The finally block releases the buffer even when conversion or
    /// loading throws.
    /// </summary>
    public static GemBox.Document.DocumentModel LoadDocument(
        System.IO.Stream input,
        string name,
        GemBox.Document.XmlLoadOptions options)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        try
        {
            DocxPackager.ConvertToPackage(input, memoryStream);
            // Conversion leaves the position at the end of the data, so loading without this
            // rewind would find nothing to read.
            memoryStream.Position = 0L;
            return GemBox.Document.LoadOptions.DocxDefault.Load(memoryStream, name);
        }
        finally
        {
            ((System.IDisposable)memoryStream).Dispose();
        }
    }

    private static void ConvertToPackage(System.IO.Stream input, System.IO.Stream output)
    {
        ElementReader2.ReadWith(input, new System.Action<ElementReader2>(package =>
        {
            // Passing true for leaveOpen keeps the MemoryStream usable after the archive is
            // disposed. Disposing the archive in the finally block writes the ZIP central
            // directory, which must happen before the caller rewinds and loads.
            System.IO.Compression.ZipArchive zipArchive = new System.IO.Compression.ZipArchive(output, System.IO.Compression.ZipArchiveMode.Create, true);
            try
            {
                // Set when any part's attribute equals one resource value. It decides whether an
                // extra default entry goes into the content-types table.
                bool hasFileWithoutExtension = false;
                // Collects one pair per part, in package order: the part name and the attribute
                // value that is later recorded for the content-types entry.
                System.Collections.Generic.List<System.Tuple<string, string>> list = new System.Collections.Generic.List<System.Tuple<string, string>>();
                SubtreeEnumerator enumerator = package.ReadNext().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ElementReader2 part = enumerator.Current;
                        if (part[ResourceStrings.GetString(-1865215793)] == ResourceStrings.GetString(-1865388751))
                        {
                            hasFileWithoutExtension = true;
                        }
                        
                        string text = part[ResourceStrings.GetString(-1865257806)];
                        list.Add(new System.Tuple<string, string>(text, part[ResourceStrings.GetString(-1865215793)]));
                        // The entry name is the part name without a leading slash; for example,
                        // "/a/b.xml" becomes "a/b.xml". Each entry stream is disposed before the
                        // next CreateEntry call, as ZipArchive in Create mode allows only one
                        // entry open for writing at a time.
                        System.IO.Stream stream = zipArchive.CreateEntry(StringExtensions.StartsWithChar(text, '/') ? text.Substring(1) : text).Open();
                        try
                        {
                            DocxPackager.WritePart(part, stream);
                        }
                        finally
                        {
                            if (stream != null)
                            {
                                ((System.IDisposable)stream).Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
                
                // Runs after all parts are written and the enumerator is disposed, so the table
                // covers every part. It is still inside the archive's try block, so the entry is
                // added before the archive closes.
                DocxPackager.WriteContentTypes(list, zipArchive, hasFileWithoutExtension);
            }
            finally
            {
                ((System.IDisposable)zipArchive).Dispose();
            }
        }));
    }

    /// <summary>
    /// Chooses text or binary output by whether the part's attribute, compared ordinally, ends with
    /// a given resource suffix. Text parts get a fixed resource prefix followed by the text of the
    /// first child's first child, written as UTF-8. Other parts take the first child's text, or an
    /// empty string, and write it decoded from Base64. First throws InvalidOperationException when
    /// the expected child is absent.
    /// </summary>
    private static void WritePart(ElementReader2 part, System.IO.Stream output)
    {
        if (part[ResourceStrings.GetString(-1865215793)].EndsWith(ResourceStrings.GetString(-1865388686), System.StringComparison.Ordinal))
        {
            // Disposing the writer in the finally block flushes its buffered text into the entry
            // stream; without that, text could be lost.
            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(output, System.Text.Encoding.UTF8);
            try
            {
                streamWriter.Write(ResourceStrings.GetString(-1865336897));
                System.IO.StreamWriter streamWriter2 = streamWriter;
                ElementReader2 element = System.Linq.Enumerable.First<ElementReader2>((System.Collections.Generic.IEnumerable<ElementReader2>)part.ReadNext());
                element = System.Linq.Enumerable.First<ElementReader2>((System.Collections.Generic.IEnumerable<ElementReader2>)element.ReadNext());
                streamWriter2.Write(element.ReadAllText());
            }
            finally
            {
                ((System.IDisposable)streamWriter).Dispose();
            }
        }
        else
        {
            System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(output);
            try
            {
                ElementReader2 element2 = System.Linq.Enumerable.First<ElementReader2>((System.Collections.Generic.IEnumerable<ElementReader2>)part.ReadNext());
                binaryWriter.Write(DocxPackager.DecodeBase64(element2.ReadTextOrEmpty()));
            }
            finally
            {
                ((System.IDisposable)binaryWriter).Dispose();
            }
        }
    }

    /// <summary>
    /// Removes only CR and LF before decoding, so line-wrapped Base64 is accepted. For example,
    /// "AAAA\r\nAAAA" becomes eight characters and decodes to six zero bytes. Malformed input makes
    /// Convert.FromBase64CharArray throw FormatException, and an empty string yields an empty
    /// array.
    /// </summary>
    private static byte[] DecodeBase64(string text)
    {
        char[] charArray = System.Linq.Enumerable.ToArray<char>(System.Linq.Enumerable.Where<char>(text, c => c != '\r' && c != '\n'));
        return System.Convert.FromBase64CharArray(charArray, 0, charArray.Length);
    }

    /// <summary>
    /// Builds the content-types table in a fixed order. A default entry for the relationships
    /// extension is always added, and a default for the XML extension only when the flag is set.
    /// Then one entry is added for each recorded name and value pair. The table is written to a new
    /// entry named by PackageNames.ContentTypes. The using block disposes the XmlWriterWrapper,
    /// which completes the XML before the archive closes.
    /// </summary>
    private static void WriteContentTypes(
        System.Collections.Generic.IList<System.Tuple<string, string>> parts,
        System.IO.Compression.ZipArchive archive,
        bool hasFileWithoutExtension)
    {
        ResourceTable table = new ResourceTable();
        table.Add(new ItemReference(new Reference(true, PackageNames.Relationships.GetExtension()), PackageNames.Relationships.GetContentType()));
        if (hasFileWithoutExtension)
        {
            table.Add(new ItemReference(new Reference(true, PackageNames.Xml.GetExtension()), PackageNames.Xml.GetContentType()));
        }
        
        foreach (System.Tuple<string, string> tuple in parts)
        {
            table.SetLocalizedString(tuple.Item1, tuple.Item2);
        }
        
        using (XmlWriterWrapper xmlWriter = XmlWriterWrapper.Create(archive.CreateEntry(PackageNames.ContentTypes.GetPartName()).Open(), (System.Xml.XmlWriterSettings)null))
        {
            table.WriteEntries(xmlWriter);
        }
    }
}
