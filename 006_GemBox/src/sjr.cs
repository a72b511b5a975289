/*
 * Loads font files and builds paragraphs of text runs. FontFileLoader reads only the header of a
 * font or font collection into a rented buffer and checks the leading tag. It then hands the
 * buffered header and the source to a single-font or collection reader. RealizePaletteRecord is a
 * metafile record with no body beyond its header. ParagraphBuilder collects text, runs and
 * embedded objects under interned, cached formats and builds a paragraph object ended by a
 * paragraph separator, leaving its own text untouched so building can continue or be reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class FontFileLoader : NameProvider {
    public FontFileLoader() {
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly string[] supportedTags = new string[]{ResourceStrings.GetString(-1865149520), ResourceStrings.GetString(-1865149531), ResourceStrings.GetString(-1865149526), ResourceStrings.GetString(-1865149537)};
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Collections.Generic.IEnumerable<string> GetNames() {
        // Returns the shared static array itself, holding the four tags this loader answers for.
        return supportedTags;
    }
    /// <summary>
    /// Returns null when a read comes up short or the leading tag is not recognized; only a
    /// complete header with a known tag produces a font file.
    /// </summary>
    public override FontFile LoadFontFile(ResourceSource source) {
        FontTag tag;
        // The rented buffer is disposed at the end of this using block, after the readers below
        // have been called with a RecordReader over it.
        using (ByteWriter2 buffer = ByteWriter2.Rent()) {
            buffer.Reset();
            ushort tableCount = 0;
            ushort majorVersion = 0;
            ushort minorVersion = 0;
            uint fontCount = 0u;
            bool isSingleFont;
            RecordReader reader = new RecordReader(buffer);
            // The stream is opened only to buffer the header and is closed before parsing; the
            // same seekable source is then passed to the font or collection reader.
            source = source.ToSeekable();
            using (System.IO.Stream stream = source.OpenStream()) {
                // These 12 bytes cover a single font's tag, table count and search fields, or a
                // collection's tag, two version numbers and font count.
                buffer.SetLength(12);
                if (buffer.ReadFrom(stream, 12) < 12) {
                    return null;
                }
                buffer.SetPosition(0);
                tag = (FontTag)reader.ReadUInt32();
                switch (tag) {
                case FontTag.TrueTypeVersion:
                case FontTag.OTTO:
                case FontTag.@true:
                    isSingleFont = true;
                    tableCount = reader.ReadUInt16();
                    // Moving the position to the end of the header makes the table directory
                    // append after it instead of overwriting it.
                    buffer.SetPosition(buffer.GetLength());
                    // Each table directory entry is 16 bytes, hence the shift by 4; for example,
                    // 10 tables need 160 more bytes and the buffer grows to 172.
                    int tableDirectorySize = tableCount << 4;
                    buffer.SetLength(buffer.GetLength() + tableDirectorySize);
                    if (buffer.ReadFrom(stream, tableDirectorySize) < tableDirectorySize) {
                        return null;
                    }
                    // Offset 6 is just past the tag and table count, so the single-font reader
                    // continues with the remaining header fields.
                    buffer.SetPosition(6);
                    break;
                case FontTag.TrueTypeCollectionTag:
                    isSingleFont = false;
                    majorVersion = reader.ReadUInt16();
                    minorVersion = reader.ReadUInt16();
                    fontCount = reader.ReadUInt32();
                    // Each font offset is 4 bytes, and version 2 headers carry 12 more bytes after
                    // them; for example, 3 fonts in a version 2 collection give 12 + 12 = 24
                    // bytes, for a buffer of 36.
                    int offsetTableSize = FontFormatTables.ToInt(fontCount) << 2;
                    if (majorVersion == 2) {
                        offsetTableSize += 12;
                    }
                    // The four header reads already left the position at 12, the end of the
                    // header, so the offsets append without repositioning.
                    buffer.SetLength(buffer.GetLength() + offsetTableSize);
                    if (buffer.ReadFrom(stream, offsetTableSize) < offsetTableSize) {
                        return null;
                    }
                    // Position 12 is the start of the font offset list.
                    buffer.SetPosition(12);
                    break;
                default:
                    return null;
                }
            }
            if (isSingleFont) {
                // Both reader calls happen inside the using block, so the buffer under the reader
                // is still valid while they parse.
                return new ElementLink(FontFileReader.Read(source, (uint)tag, tableCount, reader));
            }
            return new TrueTypeFontCollection(FontTable.Create(source, (uint)tag, majorVersion, minorVersion, fontCount, reader));
        }
    }
}

/// <summary>
/// Size 3 is the record size in 16-bit words for a record that is only the six-byte WMF header.
/// Reading therefore consumes no body bytes, and writing adds nothing beyond what the base class
/// writes.
/// </summary>
[External.Wmf.WmfRecord(Type = MetafileRecordType.META_REALIZEPALETTE, Size = 3u)]
internal sealed class RealizePaletteRecord : WmfRecord2 {
    public RealizePaletteRecord() {
    }
    public override void ReadFrom(System.IO.BinaryReader reader) {
    }
    public override void WriteTo(System.IO.BinaryWriter writer) {
        base.WriteTo(writer);
    }
    protected override void AppendDetails(System.Text.StringBuilder builder) {
        base.AppendDetails(builder);
    }
}

/// <summary>
/// Text is kept in one StringBuilder while runs record start, length, unit and format. Formats are
/// interned so equal formats share one instance, which AppendText relies on when merging runs.
/// </summary>
internal sealed class ParagraphBuilder {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ShapeKey2 cachedCharacterFormat;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontDescriptor cachedParagraphFormat;
    /// <summary>
    /// Both formats go through this one cache, so repeated requests with unchanged values return
    /// the same instance.
    /// </summary>
    private readonly InternCache internCache = new InternCache();
    private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();
    private readonly ArrayBuffer<TextRun2> runs = new ArrayBuffer<TextRun2>();
    /// <summary>
    /// Parallel lists: each embedded object's text position sits at the same index as the object
    /// itself.
    /// </summary>
    private readonly ArrayBuffer<int> embeddedObjectPositions = new ArrayBuffer<int>();
    private readonly ArrayBuffer<IMeasureProvider> embeddedObjects = new ArrayBuffer<IMeasureProvider>();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ShapeKey2 characterFormat = new ShapeKey2();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontDescriptor paragraphFormat = new FontDescriptor();
    public ParagraphBuilder() {
    }
    public bool IsEmpty() {
        return text.Length == 0;
    }
    public ShapeKey2 GetCharacterFormat() {
        // Interns lazily and reuses the result until a setter reports a change, so repeated calls
        // with no change return the identical object.
        if (cachedCharacterFormat == null) {
            cachedCharacterFormat = internCache.Intern(characterFormat);
        }
        return cachedCharacterFormat;
    }
    public FontDescriptor GetParagraphFormat() {
        if (cachedParagraphFormat == null) {
            cachedParagraphFormat = internCache.Intern(paragraphFormat);
        }
        return cachedParagraphFormat;
    }
    public ParagraphBuilder ApplyFormats(IItem fontFamily, double leftIndent, CultureKey alignment, ColorValue2 lineHeight, FeatureSet border, ResourceKey foreground, ResourceKey highlight, BidiDirection textEffect, TextAlignment textDecoration, double fontSize, double characterSpacing) {
        // Both formats receive the first seven values, and only the character format also gets the
        // last four; both caches are cleared even if nothing changed.
        characterFormat.Set(fontFamily, leftIndent, alignment, lineHeight, border, foreground, highlight, textEffect, textDecoration, fontSize, characterSpacing);
        paragraphFormat.Set(fontFamily, leftIndent, alignment, lineHeight, border, foreground, highlight);
        cachedCharacterFormat = null;
        cachedParagraphFormat = null;
        return this;
    }
    public ParagraphBuilder ApplyParagraphFormat(IItem fontFamily, double leftIndent, CultureKey alignment, ColorValue2 lineHeight, FeatureSet border, ResourceKey foreground, ResourceKey highlight) {
        paragraphFormat.Set(fontFamily, leftIndent, alignment, lineHeight, border, foreground, highlight);
        cachedParagraphFormat = null;
        return this;
    }
    public ParagraphBuilder SetTextEffect(BidiDirection value) {
        // The setter's bool result gates invalidation, so setting an unchanged value keeps the
        // cached interned format.
        if (characterFormat.SetTextEffect(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetTextDecoration(TextAlignment value) {
        if (characterFormat.SetTextDecoration(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetFontSize(double value) {
        if (characterFormat.SetFontSize(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetCharacterSpacing(double value) {
        if (characterFormat.SetCharacterSpacing(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetFontFamily(IItem value, bool updateCharacterFormat) {
        // The paragraph format always takes the value. The character format's base copy changes
        // only when requested and only while the builder holds no text yet.
        if (paragraphFormat.SetFontFamily(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetFontFamily(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetLeftIndent(double value, bool updateCharacterFormat) {
        if (paragraphFormat.SetLeftIndent(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetLeftIndent(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetAlignment(CultureKey value, bool updateCharacterFormat) {
        if (paragraphFormat.SetAlignment(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetAlignment(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetLineHeight(ColorValue2 value, bool updateCharacterFormat) {
        if (paragraphFormat.SetLineHeight(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetLineHeight(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetBorder(FeatureSet value, bool updateCharacterFormat) {
        if (paragraphFormat.SetBorder(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetBorder(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetForeground(ResourceKey value, bool updateCharacterFormat) {
        if (paragraphFormat.SetForeground(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetForeground(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder SetHighlight(ResourceKey value, bool updateCharacterFormat) {
        if (paragraphFormat.SetHighlight(value)) {
            cachedParagraphFormat = null;
        }
        if (updateCharacterFormat && IsEmpty() && characterFormat.GetBaseFormat().SetHighlight(value)) {
            cachedCharacterFormat = null;
        }
        return this;
    }
    public ParagraphBuilder AppendText(string value) {
        int lastIndex = runs.Count - 1;
        if (lastIndex >= 0) {
            TextRun2 lastRun = runs[lastIndex];
            // Compares by reference with the current interned paragraph format. On a match with a
            // plain character run, the last run is lengthened instead of adding another; for
            // example, appending "ab" then "cd" with no format change gives one run starting at 0
            // with length 4.
            if (lastRun.GetUnit() == TextUnit.Characters && (object)lastRun.GetFormat() == (object)GetParagraphFormat()) {
                runs[lastIndex] = new TextRun2(lastRun.GetStart(), lastRun.GetLength() + value.Length, lastRun.GetUnit(), lastRun.GetFormat(), lastRun.GetParagraph());
                text.Append(value);
                return this;
            }
        }
        // Otherwise a new run starts at the current text length; an empty string still adds a
        // zero-length run here.
        runs.Add(new TextRun2(text.Length, value.Length, TextUnit.Characters, GetParagraphFormat(), null));
        text.Append(value);
        return this;
    }
    public ParagraphBuilder AppendEmbeddedObject(IMeasureProvider embeddedObject) {
        // The position is taken before appending, so it is the index of the U+FFFC object
        // replacement character that stands for the object in the text.
        embeddedObjectPositions.Add(text.Length);
        embeddedObjects.Add(embeddedObject);
        runs.Add(new TextRun2(text.Length, 1, TextUnit.EmbeddedObject, GetParagraphFormat(), null));
        text.Append('\uFFFC');
        return this;
    }
    public ParagraphBuilder AppendLineBreak() {
        // A line break is a one-character run holding U+2028 and is never merged with later text,
        // because its unit is not Characters.
        runs.Add(new TextRun2(text.Length, 1, TextUnit.EndOfLine, GetParagraphFormat(), null));
        text.Append('\u2028');
        return this;
    }
    public ParagraphBuilder Reset() {
        // The paragraph format is restored from the base format held inside the character format,
        // and all text, runs and embedded objects are cleared; the character format itself is
        // kept.
        FontDescriptor baseFormat = characterFormat.GetBaseFormat();
        ApplyParagraphFormat(baseFormat.GetFontFamily(), baseFormat.GetLeftIndent(), baseFormat.GetAlignment(), baseFormat.GetLineHeight(), baseFormat.GetBorder(), baseFormat.GetForeground(), baseFormat.GetHighlight());
        text.Length = 0;
        runs.Clear();
        embeddedObjectPositions.Clear();
        embeddedObjects.Clear();
        return this;
    }
    public LayoutSettings3 BuildParagraph() {
        // The U+2029 paragraph separator is added only for the returned string and removed right
        // after, so the builder's text is unchanged.
        string paragraphText = text.Append('\u2029').ToString();
        text.Length = text.Length - 1;
        // One extra slot holds the end-of-paragraph run for the separator.
        TextRun2[] paragraphRuns = new TextRun2[runs.Count + 1];
        // Each run must reference the paragraph, so the paragraph is constructed with the array
        // first and the slots are filled afterward; the builder's own runs stay unchanged.
        LayoutSettings3 paragraph = new LayoutSettings3(paragraphText, GetCharacterFormat(), paragraphRuns, embeddedObjectPositions.ToArray(), embeddedObjects.ToArray());
        for (int index = 0; index < runs.Count; index++) {
            TextRun2 run = runs[index];
            paragraphRuns[index] = new TextRun2(run.GetStart(), run.GetLength(), run.GetUnit(), run.GetFormat(), paragraph);
        }
        // The final run starts at the text length without the separator, which is the separator's
        // index in the string, and has length 1.
        paragraphRuns[runs.Count] = new TextRun2(text.Length, 1, TextUnit.EndOfParagraph, GetParagraphFormat(), paragraph);
        return paragraph;
    }
    public override string ToString() {
        return text.ToString();
    }
}
