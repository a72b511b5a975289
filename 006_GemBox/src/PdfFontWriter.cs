/*
 * Renders each page of an IObjectMap through a PdfWriter and collects the fonts and images those
 * pages refer to. Write drives a run: it sets activeWriter, builds an SvgContext for each page
 * with this object passed in, and has the source store the page into it, then emits the gathered
 * fonts through WriteFonts. AddFont, AddGlyphIds and AddImage record what a page uses and work
 * only while Write is active. Fonts are shared by source URI or table instance, and images by
 * their CachedData, so later uses reuse one entry. Every per-run cache is cleared when Write ends,
 * whether it succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal sealed partial class PdfFontWriter : DrawingWriter3, IFontWriter {
    private readonly ResourceCache resourceCache;
    /// <summary>
    /// The key pairs the URI with its fragment because Uri equality ignores the fragment, so fonts
    /// that differ only by fragment would otherwise collide.
    /// </summary>
    private readonly Dictionary<(Uri Uri, String Fragment), FontSubsetEntry> fontsByUri;
    /// <summary>
    /// Holds entries in creation order, which is the order WriteFonts emits them in.
    /// </summary>
    private readonly List<FontSubsetEntry> fonts;
    /// <summary>
    /// Maps each stored image to its part path; its count also numbers new image paths.
    /// </summary>
    private readonly Dictionary<CachedData, String> imagePaths;

    /// <summary>
    /// Non-null only while Write runs; it blocks nested runs and is checked by EnsureWriting.
    /// </summary>
    private PdfWriter activeWriter;

    internal PdfFontWriter(ResourceCache cache) {
        resourceCache = cache ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865086465));
        fontsByUri = new Dictionary<(Uri, String), FontSubsetEntry>();
        fontsByTable = new Dictionary<CmapTable, FontSubsetEntry>();
        fonts = new List<FontSubsetEntry>();
        imagePaths = new Dictionary<CachedData, String>();
    }

    /// <summary>
    /// Compares the element at index with the next one for UInt16 or UInt32 arrays; index + 1 must
    /// be in range, and any other array type yields false.
    /// </summary>
    private static Boolean DiffersFromNext(Array values, Int32 index) {
        if (values is UInt16[] shortValues)
            return shortValues[index] != shortValues[index + 1];
        if (values is UInt32[] longValues)
            return longValues[index] != longValues[index + 1];

        return false;
    }

    /// <summary>
    /// Checks that the bytes form a well-formed sfnt table directory. The version must be
    /// 0x00010000, 'OTTO' or 'true', and at least 32 bytes are required, which WriteFonts relies on
    /// when it rewrites the first 32.
    /// </summary>
    private static Boolean IsSupportedFontData(Byte[] fontData) {
        if (fontData.Length < 32 ||
            (fontData[0] != 0 || fontData[1] != 1 || fontData[2] != 0 || fontData[3] != 0) &&
            (fontData[0] != 'O' || fontData[1] != 'T' || fontData[2] != 'T' || fontData[3] != 'O') &&
            (fontData[0] != 't' || fontData[1] != 'r' || fontData[2] != 'u' || fontData[3] != 'e'))
            return false;

        // The table count is the big-endian 16-bit value at bytes 4 and 5. Records start at byte
        // 12 and take 16 bytes each, so 10 tables need at least 172 bytes.
        Int32 tableCount = fontData[4] * 256 + fontData[5];
        if (tableCount == 0 || 12 + tableCount * 16 > fontData.Length)
            return false;

        HashSet<String> seenTags = new HashSet<String>(StringComparer.Ordinal);
        HashSet<String> requiredTags = new HashSet<String>(StringComparer.Ordinal);

        for (Int32 i = 0; i < tableCount; i++) {
            Int32 recordIndex = 12 + i * 16;
            UInt32 offset = ReadUInt32(fontData, recordIndex + 8);
            UInt32 length = ReadUInt32(fontData, recordIndex + 12);

            // Each table must start after the directory, sit on a 4-byte boundary and end within
            // the data. With 10 tables, an offset of 170 fails the first test and 174 fails the
            // second.
            if (offset < 12U + (UInt32)tableCount * 16U ||
                0 != (offset & 3U) ||
                offset > fontData.Length ||
                length > fontData.Length - offset)
                return false;

            String tag = Encoding.ASCII.GetString(fontData, recordIndex, 4);
            // A repeated tag makes the font invalid.
            if (!seenTags.Add(tag))
                return false;

            // Only tables with data join the required set, so an empty table cannot satisfy the
            // final check.
            if (length != 0)
                requiredTags.Add(tag);
        }

        // Several fixed tags must all have data, plus either one further tag with data or a pair
        // in which the first only has to be listed and the second must have data.
        return
            requiredTags.Contains(ResourceStrings.GetString(-1865270855)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865257806)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865270888)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865271283)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865271225)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865271220)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865271149)) &&
            requiredTags.Contains(ResourceStrings.GetString(-1865269651)) &&
            (
                requiredTags.Contains(ResourceStrings.GetString(-1865265008)) ||
                seenTags.Contains(ResourceStrings.GetString(-1865269629)) && requiredTags.Contains(ResourceStrings.GetString(-1865269602)));
    }

    /// <summary>
    /// Reads a big-endian unsigned 32-bit value, so bytes 00 00 01 00 give 256.
    /// </summary>
    private static UInt32 ReadUInt32(Byte[] data, Int32 offset) {

        return (UInt32)data[offset] << 24 | (UInt32)data[offset + 1] << 16 | (UInt32)data[offset + 2] << 8 | data[offset + 3];
    }

    /// <summary>
    /// Fonts with a source URI are matched by URI and fragment, so different CmapTable instances
    /// for the same source share one entry. Fonts without a URI are matched by table instance.
    /// </summary>
    private FontSubsetEntry GetFontEntry(CmapTable font) {
        Uri uri = font.GetFontSource().GetUri();
        if (uri != null) {
            var key = (uri, uri.Fragment);
            if (fontsByUri.TryGetValue(key, out FontSubsetEntry result))
                return result;

            result = CreateFontEntry(font);
            fontsByUri.Add(key, result);

            return result;
        }

        if (fontsByTable.TryGetValue(font, out FontSubsetEntry entry))
            return entry;

        entry = CreateFontEntry(font);
        fontsByTable.Add(font, entry);

        return entry;
    }

    private FontSubsetEntry CreateFontEntry(CmapTable font) {
        // Only fonts whose data is an ElementLink can be embedded. Their content is copied into a
        // byte array and validated before an entry is created.
        if (!(font.GetFontData() is ElementLink link))
            throw new NotSupportedException(ResourceStrings.GetString(-1865086492));

        Byte[] fontData;
        using (MemoryStream stream = new MemoryStream()) {
            link.WriteTo(stream);
            fontData = stream.ToArray();
        }

        if (!IsSupportedFontData(fontData))
            throw new NotSupportedException(ResourceStrings.GetString(-1865086492));

        FontSubsetEntry result = new FontSubsetEntry(font, fontData);
        fonts.Add(result);

        return result;
    }

    /// <summary>
    /// Uses the result of GetSubsetData when it is non-null and passes validation, and otherwise
    /// falls back to the entry's original bytes.
    /// </summary>
    private void WriteFonts(PdfWriter writer) {
        foreach (FontSubsetEntry entry in fonts) {
            Byte[] fontData = GetSubsetData(entry);
            if (fontData == null || !IsSupportedFontData(fontData))
                fontData = entry.data;

            // A copy is changed so entry.data stays intact. Its first 32 bytes are XORed with
            // hexadecimal pairs read backwards from the id's text: i = 0 uses characters 30 and
            // 31, i = 15 uses 0 and 1, and i = 16 starts again at 30.
            Byte[] obfuscatedData = (Byte[])fontData.Clone();

            String key = entry.id.ToString(ResourceStrings.GetString(-1865222337));
            for (Int32 i = 0; i < 32; i++)
                obfuscatedData[i] ^= Convert.ToByte(key.Substring((15 - i % 16) * 2, 2), 16);

            String contentType = ResourceStrings.GetString(-1865086934);
            // The font part is added once for each page path that used it.
            foreach (String pagePath in entry.usedTexts)
                writer.AddPart(pagePath, entry.name, contentType, stream => stream.Write(obfuscatedData, 0, obfuscatedData.Length), true);

            if (entry.requiresFullEmbed)
                writer.MarkRestrictedFont(entry.name);
        }
    }

    /// <summary>
    /// Only one run may be active per instance; a call made while activeWriter is set throws.
    /// </summary>
    public void Write(IObjectMap source, String outputPath, Stream destination) {
        if (activeWriter != null)
            throw new InvalidOperationException(ResourceStrings.GetString(-1865086875));

        PdfWriter writer = new PdfWriter(destination);
        try {
            activeWriter = writer;
            try {
                writer.Begin(source.GetMetrics());

                for (Int32 i = 0; i < source.GetCount(); i++) {
                    // The index is copied so each page callback captures its own value, because
                    // the for-loop variable is shared by every closure created in the loop.
                    Int32 pageIndex = i;
                    SizeD page = source.GetEntry(pageIndex);

                    writer.AddPage(
                        page.GetWidth(),
                        page.GetHeight(),
                        (xmlWriter, pagePath) => {
                            // Page content is first written as an XML fragment into a string, and
                            // that text is then passed to the context together with the page's
                            // XmlWriter.
                            var builder = new StringBuilder();
                            var settings = new XmlWriterSettings
                            {
                                ConformanceLevel = ConformanceLevel.Fragment,
                                OmitXmlDeclaration = true
                            };

                            using (XmlWriter fragmentWriter = XmlWriter.Create(builder, settings)) {
                                SvgContext context = new SvgContext(fragmentWriter, pagePath, page, this, 1.3333333333333333);

                                source.Store(pageIndex, context, resourceCache);

                                fragmentWriter.Flush();

                                context.WriteFragment(xmlWriter, builder.ToString());
                            }
                        });
                }

                // Fonts are written after all pages, once every page's font and glyph uses have
                // been recorded.
                WriteFonts(writer);
            } catch {
                // On any failure the output is aborted before the exception is rethrown.
                writer.Abort();
                throw;
            } finally {
                // Caches are cleared in every case, so the next run starts with no fonts or images
                // and image numbering restarts at 1.
                activeWriter = null;
                fontsByUri.Clear();
                fontsByTable.Clear();
                fonts.Clear();
                imagePaths.Clear();
            }
        } finally {
            ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Records that a page uses a font and returns the fixed prefix followed by the entry name.
    /// </summary>
    public String AddFont(String pagePath, CmapTable font) {
        EnsureWriting();

        // Rights that allow only bitmap embedding, and restricted licenses, are rejected before
        // any entry is created.
        switch (font.GetEmbeddingRights()) {
        case EmbeddingRights.InstallableButWithBitmapsOnly:
        case EmbeddingRights.InstallableButNoSubsettingAndWithBitmapsOnly:
        case EmbeddingRights.RestrictedLicense:
        case EmbeddingRights.PreviewAndPrintButWithBitmapsOnly:
        case EmbeddingRights.PreviewAndPrintButNoSubsettingAndWithBitmapsOnly:
        case EmbeddingRights.EditableButWithBitmapsOnly:
        case EmbeddingRights.EditableButNoSubsettingAndWithBitmapsOnly:
            throw new NotSupportedException(ResourceStrings.GetString(-1865086795));
        }

        FontSubsetEntry entry = GetFontEntry(font);
        EmbeddingRights rights = font.GetEmbeddingRights();

        // No-subsetting rights clear needsSubsetting. Nothing sets it back to true, so a single
        // such call disables subsetting for that entry.
        switch (rights) {
        case EmbeddingRights.InstallableButNoSubsetting:
        case EmbeddingRights.PreviewAndPrintButNoSubsetting:
        case EmbeddingRights.EditableButNoSubsetting:
            entry.needsSubsetting = false;
            break;
        }

        // PreviewAndPrint rights, with or without subsetting, make WriteFonts call
        // MarkRestrictedFont for this entry.
        switch (rights) {
        case EmbeddingRights.PreviewAndPrint:
        case EmbeddingRights.PreviewAndPrintButNoSubsetting:
            entry.requiresFullEmbed = true;
            break;
        }

        entry.usedTexts.Add(pagePath);

        return ResourceStrings.GetString(-1865223420) + entry.name;
    }

    /// <summary>
    /// Keeps only glyph ids from 1 to 65535, so 0 and out-of-range values are dropped, and
    /// duplicates collapse in the set.
    /// </summary>
    public void AddGlyphIds(String pagePath, CmapTable font, ListSlice<Int32> glyphIds) {
        EnsureWriting();

        FontSubsetEntry entry = GetFontEntry(font);

        for (Int32 i = 0; i < glyphIds.Count; i++) {
            Int32 glyphId = glyphIds[i];
            if (glyphId > 0 && glyphId < 65536)
                entry.usedGlyphIds.Add(glyphId);
        }
    }

    public String AddImage(String pagePath, CachedData image) {
        String path;

        EnsureWriting();

        // A repeated image only adds a reference from this page, with a callback that writes
        // nothing; the content type follows the stored path's extension.
        if (imagePaths.TryGetValue(image, out path)) {
            return activeWriter.AddPart(
                pagePath,
                path,
                path.EndsWith(ResourceStrings.GetString(-1865388296), StringComparison.Ordinal) ? ResourceStrings.GetString(-1865273945) : ResourceStrings.GetString(-1865276043),
                stream => { },
                false);
        }

        Byte[] imageData = image.GetData();
        using (MemoryStream imageStream = new MemoryStream(imageData, writable: false)) {
            // Data not detected as PNG is converted through the surface's image codec, so stored
            // data is either detected PNG or the codec's PNG output.
            if (ImageReaderBase.DetectFormat(imageStream, out String extension) != ImageFormat2.Png) {
                using (Stream pngStream = resourceCache.GetSurface().GetImageCodec().Convert(imageStream, ImageFormat2.Png))
                using (MemoryStream buffer = new MemoryStream()) {
                    pngStream.CopyTo(buffer);
                    imageData = buffer.ToArray();
                }
            }

            // The number is the count of images already stored plus one, so the first image of a
            // run gets 1 and the second gets 2.
            path = ResourceStrings.GetString(-1865086732) + (imagePaths.Count + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865388307);

            activeWriter.AddPart(pagePath, path, ResourceStrings.GetString(-1865276043), stream =>
            {
                stream.Write(imageData, 0, imageData.Length);
            }, false);
        }

        imagePaths.Add(image, path);

        return ResourceStrings.GetString(-1865223420) + path;
    }

    /// <summary>
    /// Throws unless called during Write, so the recording methods cannot be used outside a run.
    /// </summary>
    private void EnsureWriting() {
        if (activeWriter == null)
            throw new InvalidOperationException(ResourceStrings.GetString(-1865086761));
    }

    private sealed partial class FontSubsetEntry {
        /// <summary>
        /// A new random value per entry; it forms the name and supplies the bytes XORed into the
        /// font's first 32 bytes.
        /// </summary>
        internal readonly Guid id;
        internal readonly String name;
        internal readonly Byte[] data;
        internal readonly HashSet<String> usedTexts;
        internal readonly HashSet<Int32> usedGlyphIds;
        /// <summary>
        /// Starts true, and AddFont can clear it.
        /// </summary>
        internal Boolean needsSubsetting;
        internal Boolean requiresFullEmbed;

        /// <summary>
        /// The name is built from the new id, so it differs between entries just as the ids do.
        /// </summary>
        internal FontSubsetEntry(CmapTable font, Byte[] fontData) {
            usedTexts = new HashSet<String>(StringComparer.Ordinal);
            usedGlyphIds = new HashSet<Int32>();
            needsSubsetting = true;

            this.font = font;
            data = fontData;

            id = Guid.NewGuid();
            name = ResourceStrings.GetString(-1865086586) + id.ToString(ResourceStrings.GetString(-1865223779)) + ResourceStrings.GetString(-1865013390);
        }
    }
}
