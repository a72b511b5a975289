/*
 * Wraps a PDF stream dictionary as a CMap object. The static constructor defines descriptors for
 * its entries and registers a factory that builds the wrapper around a dictionary. Setters write
 * the name, UseCMap and writing-mode entries, and WriteCMapStream serializes a held CharacterMap
 * into the stream data. The three getters parse or resolve the map on their first call and cache
 * it.
 */
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed partial class CMapStream : PdfObject {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor CMapNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor UseCMapKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor WritingModeKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ExtraKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    GlyphRangeTable cmap;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    CachedValue<GlyphRangeTable> lazyCMap;

    static CMapStream() {
        CMapNameKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150678), PdfObjectType2.Name, 285, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        UseCMapKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150750), PdfObjectType2.Dictionary, 285, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        WritingModeKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898149945), PdfObjectType2.Number, 285, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        ExtraKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150169), PdfObjectType2.NameOrStream, 285, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<CMapStream>(static (d) => new CMapStream(d)));
    }

    /// <summary>
    /// Storing this object as the dictionary's State links the dictionary back to its wrapper.
    /// </summary>
    CMapStream(PdfDictionary dictionary) {
        this.dictionary = dictionary;
        this.dictionary.State = this;
    }

    internal sealed override PdfBasicCollection Source => dictionary;

    internal sealed override PdfDictionary GetDictionary() => dictionary;

    /// <summary>
    /// Only this overload calls Initialize, which marks the object as a CMap. The CharacterMap
    /// overload sets the cached map directly instead.
    /// </summary>
    internal static CMapStream Create() {
        var cmapStream = new CMapStream(PdfStream.Create().Dictionary);
        cmapStream.Initialize();
        return cmapStream;
    }

    internal static CMapStream Create(CharacterMap characterMap)
        => new(PdfStream.Create().Dictionary) { cmap = characterMap, lazyCMap = (GlyphRangeTable) null };

    /// <summary>
    /// If the held map is not a CharacterMap, nothing is serialized and the stream receives empty
    /// data. Output longer than 256 bytes gets FlateDecode, but only when no filter is set yet. The
    /// data is written in decoded form.
    /// </summary>
    internal void WriteCMapStream() {
        var memory = new MemoryStream();
        try {
            if (cmap is CharacterMap characterMap) {
                using var writer = new PdfDictionaryWriter(memory);
                writer.WritePage(characterMap);
            }

            var stream = dictionary.AsStream();
            if (memory.Length > 256 && stream.Filters.Count == 0) {
                stream.Filters.AddFilter(PdfFilterType.FlateDecode);
            }

            // The memory stream is rewound before copying because writing left its position at the
            // end.
            memory.Position = 0;
            using (var destination = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                memory.CopyTo(destination);

            stream.SetLength(null);
        } finally {
            memory.Dispose();
        }
    }

    internal override void Initialize() {
        SetState2(PdfObjectType.CMap);
    }

    internal sealed override PdfObjectType GetState2()
        => this.GetFlagValue(true, PdfObjectType.CMap);

    internal sealed override void SetState2(PdfObjectType value)
        => this.SetFlagValue(value, true, PdfObjectType.CMap);

    internal void SetCMapName(PdfNameKey name) {
        dictionary.SetEntry(CMapNameKey, name.GetValidName());
    }

    internal void SetUseCMap(CidSystemInfo systemInfo) {
        dictionary.SetEntry(UseCMapKey, systemInfo != null ? systemInfo.GetDictionary().GetWritable(false) : null);
    }

    internal void SetWritingMode(int writingMode) {
        // Writing mode 0 is passed as null, so only a non-zero mode gives the entry a value.
        dictionary.SetEntry(WritingModeKey, writingMode != 0 ? PdfInteger.Create(writingMode) : null);
    }

    PdfBasicObject GetExtraEntry() => dictionary.GetEntry(ExtraKey);

    /// <summary>
    /// GetCMap and ParseCMap fill the same cached field using different parsers, so whichever runs
    /// first decides what both return afterwards.
    /// </summary>
    internal GlyphRangeTable GetCMap() {
        if (cmap == null) {
            CMap parsed = CMapFactory.Parse(dictionary.AsStream(), DocumentContext);
            cmap = parsed;
        }

        return cmap;
    }

    internal GlyphRangeTable ParseCMap() {
        if (cmap == null) {
            cmap = ColorStopDefaults.Read(dictionary.AsStream(), DocumentContext);
        }

        return cmap;
    }

    /// <summary>
    /// The map is resolved from the Extra entry once and kept in its own cache, independent of the
    /// map held by GetCMap and ParseCMap.
    /// </summary>
    internal GlyphRangeTable GetCMapLazy() {
        if (!lazyCMap.IsInitialized()) {
            lazyCMap = (GlyphRangeTable) CMapFactory.Resolve(GetExtraEntry());
        }

        return (GlyphRangeTable) lazyCMap;
    }
}
