/*
 * Wraps PDF font dictionaries in typed font objects, one class for each font subtype, and finds
 * the embedded font program and its built-in encoding for each. Each class has a static
 * constructor that registers a factory with PdfBasicCollection so a dictionary can be wrapped in
 * that class. Create builds an empty dictionary and calls Initialize, which writes the fixed
 * Subtype. A composite Type0 font wraps one descendant CID font and passes its font descriptor and
 * embedded program on to it. Derived values such as encodings, descendants and CID-to-glyph maps
 * are read lazily from dictionary entries and then cached in fields.
 */
using System;
using GemBox.Pdf.Content.Text.FontPrograms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text {
    /// <summary>
    /// A simple font whose glyphs come from a TrueType or OpenType program. Only the embedded
    /// program lookup and the default encoding differ from the shared simple-font logic.
    /// </summary>
    internal sealed class PdfTrueTypeFont : PdfSimpleFont {
        /// <summary>
        /// Initialize must run before the font is used, so Subtype is written into the otherwise
        /// empty dictionary.
        /// </summary>
        internal static PdfTrueTypeFont Create() {
            var font = new PdfTrueTypeFont(PdfDictionary.Create());
            font.Initialize();
            return font;
        }

        /// <summary>
        /// Registering the factory lets code that meets an existing dictionary get a
        /// PdfTrueTypeFont without calling the private constructor.
        /// </summary>
        static PdfTrueTypeFont() {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(d => new PdfTrueTypeFont(d)));
        }

        private PdfTrueTypeFont(PdfDictionary dictionary) : base(dictionary) {
        }

        internal PdfTrueTypeFont(
            Formatting.PdfBasicFontFace documentFace, PdfToUnicodeCMap toUnicode, PdfSimpleFontWidths widths,
            PdfFontDescriptor fontDescriptor, PdfSimpleFontEncoding encoding, PdfSimpleFontEncoding implicitBaseEncoding
        ) : base(documentFace, toUnicode, widths, fontDescriptor, encoding, implicitBaseEncoding) {
        }

        /// <summary>
        /// The base initialization runs first, and then Subtype is set, so this subtype is the one
        /// written last.
        /// </summary>
        internal override void Initialize() {
            base.Initialize();
            this.Subtype = PdfObjectType.TrueType;
        }

        /// <summary>
        /// The getter and setter both check against TrueType, the only subtype this class accepts.
        /// </summary>
        internal override PdfObjectType Subtype {
            get => this.GetSubtypeValue(true, false, PdfObjectType.TrueType);
            set => this.SetSubtypeValue(value, true, false, PdfObjectType.TrueType);
        }

        /// <summary>
        /// FontFile2 is tried first and wins if present, whatever FontFile3 holds. Both branches
        /// read the whole stream into an OpenType program.
        /// </summary>
        private protected override PdfFontProgram GetEmbeddedFontProgram() {
            var fontFile = this.FontDescriptor.FontFile2;

            if (fontFile != null)
                return new PdfOpenTypeFontProgram(fontFile.ReadAll());

            // FontFile3 is used only when its Subtype is OpenType. Any other FontFile3 subtype, or
            // no stream at all, gives null.
            fontFile = this.FontDescriptor.FontFile3;

            if (fontFile is { Subtype: PdfObjectType.OpenType })
                return new PdfOpenTypeFontProgram(fontFile.ReadAll());

            return null;
        }

        /// <summary>
        /// A symbolic font gets no default encoding (null), while a non-symbolic font, or one with
        /// no descriptor at all, falls back to the Standard encoding.
        /// </summary>
        protected override PdfSimpleFontEncoding GetEmbeddedFontProgramEncoding() =>
            this.FontDescriptor is { } fontDescriptor && PdfFontDescriptorFlagsHelper.IsSymbolic(fontDescriptor.Flags) ?
                null : PdfSimpleFontEncodings.Standard;
    }

    /// <summary>
    /// A CID font whose glyph data is a compact (CFF) or OpenType program. It is meant to be used
    /// as the descendant of a Type0 font.
    /// </summary>
    internal sealed class PdfType0CIDFont : PdfCIDFont {
        internal static PdfType0CIDFont Create() {
            var font = new PdfType0CIDFont(PdfDictionary.Create());
            font.Initialize();
            return font;
        }

        static PdfType0CIDFont() {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(d => new PdfType0CIDFont(d)));
        }

        private PdfType0CIDFont(PdfDictionary dictionary) : base(dictionary) {
        }

        internal PdfType0CIDFont(
            PdfCIDSystemInfo characterCollection, PdfFontDescriptor fontDescriptor, PdfCIDFontWidths widths
        ) : base(characterCollection, fontDescriptor, widths) {
        }

        internal override void Initialize() {
            base.Initialize();
            this.Subtype = PdfObjectType.CIDFontType0;
        }

        internal override PdfObjectType Subtype {
            get => this.GetSubtypeValue(true, false, PdfObjectType.CIDFontType0);
            set => this.SetSubtypeValue(value, true, false, PdfObjectType.CIDFontType0);
        }

        /// <summary>
        /// Unlike the TrueType font, this lookup never reads FontFile2. Only FontFile3 is checked.
        /// </summary>
        protected override PdfFontProgram GetEmbeddedFontProgram() {
            var fontFile = this.FontDescriptor.FontFile3;

            // A missing FontFile3 gives a null Subtype, so it falls to the default branch and
            // returns null, as does any unlisted subtype.
            switch (fontFile?.Subtype) {
                case PdfObjectType.CIDFontType0C:
                    return new PdfCompactFontProgram(fontFile.ReadAll());
                case PdfObjectType.OpenType:
                    return new PdfOpenTypeFontProgram(fontFile.ReadAll());
                default:
                    return null;
            }
        }

    }

    /// <summary>
    /// A composite font: character codes are decoded by an encoding CMap into CIDs, and glyphs come
    /// from the single descendant CID font.
    /// </summary>
    internal sealed class PdfType0Font : PdfBasicFont {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo EncodingEntryInfo =
            new PdfDictionaryEntryInfo("Encoding", PdfValueTypes.Name | PdfValueTypes.Stream, isRequired: true);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo DescendantFontsEntryInfo =
            new PdfDictionaryEntryInfo("DescendantFonts", PdfValueTypes.Array, isRequired: true);

        /// <summary>
        /// Cached encoding CMap, built from the Encoding entry on first read of the Encoding
        /// property.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PdfEncodingCMap encoding;

        /// <summary>
        /// Cached descendant font, built from the first DescendantFonts element on first read.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PdfCIDFont descendantFont;

        /// <summary>
        /// Uses Defined so that a null result is cached as well, and the costly lookup in
        /// CreateEncodingToUnicode runs at most once.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Defined<PdfToUnicodeCMap> encodingToUnicode;

        internal static PdfType0Font Create() {
            var font = new PdfType0Font(PdfDictionary.Create());
            font.Initialize();
            return font;
        }

        static PdfType0Font() {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(d => new PdfType0Font(d)));
        }

        private PdfType0Font(PdfDictionary dictionary) : base(dictionary) {
        }

        internal PdfType0Font(
            Formatting.PdfBasicFontFace basicFontFace, PdfToUnicodeCMap toUnicode, PdfName cMapEncodingName,
            PdfCIDFont descendantFont
        ) : base(basicFontFace, toUnicode) {
            // The caches are filled from the arguments, so the getters do not re-parse the entries
            // written below.
            this.encoding = PdfIdentityEncodingCMap.Horizontal;
            this.descendantFont = descendantFont;
            this.encodingToUnicode = null;

            // Initialize runs before the entries are written so the base setup and Subtype come
            // first.
            Initialize();

            // A TrueType-based (Type2) descendant keeps its own BaseFont name. Any other
            // descendant's name is combined with the CMap name.
            this.BaseFont = descendantFont is PdfType2CIDFont ?
                descendantFont.BaseFont : new PdfFontName(descendantFont.BaseFont, cMapEncodingName);
            this.EncodingEntry = cMapEncodingName;
            // The array has exactly one element, which refers to the descendant's dictionary
            // through its indirect parent.
            var descendantFonts = PdfArray.Create(1);
            descendantFonts.Add(descendantFont.Dictionary.IndirectParent);
            this.DescendantFontsEntry = descendantFonts;
            // The ToUnicode CMap is embedded as a stream, and the entry holds that stream.
            this.ToUnicodeEntry = PdfEmbeddedCMap.Create(toUnicode).Dictionary.ParentStream;
        }

        internal override void Initialize() {
            base.Initialize();
            this.Subtype = PdfObjectType.Type0;
        }

        internal override PdfObjectType Subtype {
            get => this.GetSubtypeValue(true, false, PdfObjectType.Type0);
            set => this.SetSubtypeValue(value, true, false, PdfObjectType.Type0);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PdfBasicObject EncodingEntry {
            get => this.dictionary[EncodingEntryInfo];
            set => this.dictionary[EncodingEntryInfo] = value;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PdfArray DescendantFontsEntry {
            get => this.dictionary.GetValue<PdfArray>(DescendantFontsEntryInfo);
            set => this.dictionary[DescendantFontsEntryInfo] = value;
        }

        internal override bool IsSimple => false;

        /// <summary>
        /// The writing direction comes from the encoding CMap, not from the descendant font.
        /// </summary>
        internal override bool IsVerticalWritingMode => this.Encoding.IsVerticalWritingMode;

        /// <summary>
        /// A Type0 font has no descriptor of its own, so the descendant's descriptor is used.
        /// </summary>
        internal override PdfFontDescriptor FontDescriptor => this.DescendantFont.FontDescriptor;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfEncodingCMap Encoding => this.encoding ?? (this.encoding = this.CreateEncoding());

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfCIDFont DescendantFont => this.descendantFont ?? (this.descendantFont = this.CreateDescendantFont());

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfToUnicodeCMap EncodingToUnicode => this.encodingToUnicode.IsDefined ? this.encodingToUnicode :
            (this.encodingToUnicode = this.CreateEncodingToUnicode());

        private PdfEncodingCMap CreateEncoding() => PdfEncodingCMaps.FromNameOrStream(this.EncodingEntry);

        /// <summary>
        /// Only element 0 is read. The cast throws InvalidCastException if the resolved object is
        /// not a dictionary.
        /// </summary>
        private PdfCIDFont CreateDescendantFont() => PdfCIDFont.FromDictionary(
            (PdfDictionary)this.DescendantFontsEntry[0].Direct
        );

        /// <summary>
        /// Tries, in order, a predefined ToUnicode CMap and then one derived from the embedded
        /// OpenType program's character-to-glyph map. It returns null when neither applies.
        /// </summary>
        private PdfToUnicodeCMap CreateEncodingToUnicode() {
            var cMapName = this.Encoding.CharacterCollection.ToUnicodeCMapName;

            // The encoding's character collection is preferred. The descendant's collection is
            // used only when the encoding names none.
            if (cMapName == PdfPredefinedToUnicodeCMapName.Unspecified)
                cMapName = this.DescendantFont.CharacterCollection.ToUnicodeCMapName;

            if (PdfToUnicodeCMaps.GetCMap(cMapName) is { } toUnicode)
                return toUnicode;

            try {
                // Only identity encodings qualify, since there the character code equals the CID.
                if (this.Encoding.Name.Predefined == PdfPredefinedEncodingCMapName.Identity_H ||
                    this.Encoding.Name.Predefined == PdfPredefinedEncodingCMapName.Identity_V
                ) {
                    // A non-Type2 descendant gives a null map here, which the next check treats
                    // the same as an identity map.
                    var cidToGidMap = (this.DescendantFont as PdfType2CIDFont)?.CIDToGIDMap;

                    // With no map or the identity singleton, CID equals glyph index, so the
                    // program's character-to-glyph map can be inverted into Unicode.
                    // ReferenceEquals means only that exact identity instance qualifies.
                    if ((cidToGidMap == null || ReferenceEquals(cidToGidMap, PdfCIDToGIDMap.Identity))
                        && this.EmbeddedFontProgram is PdfOpenTypeFontProgram openTypeFontPrg
                    )
                        return PdfToUnicodeCMap.FromCharacterToGlyphMap(openTypeFontPrg.Font.CharacterToGlyph);
                }

                return null;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// The program is taken from the descendant, so the descendant's own lookup rules apply.
        /// </summary>
        private protected override PdfFontProgram GetEmbeddedFontProgram() => this.DescendantFont.EmbeddedFontProgram;
    }

    /// <summary>
    /// A simple font backed by a Type 1, compact or OpenType program. Both Type1 and MMType1
    /// subtypes are accepted.
    /// </summary>
    internal sealed class PdfType1Font : PdfSimpleFont {
        /// <summary>
        /// Read and write checks accept either subtype, but Initialize always writes Type1.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfObjectType[]
            expectedSubtypes = { PdfObjectType.Type1, PdfObjectType.MMType1 };

        internal static PdfType1Font Create() {
            var font = new PdfType1Font(PdfDictionary.Create());
            font.Initialize();
            return font;
        }

        static PdfType1Font() {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(d => new PdfType1Font(d)));
        }

        private PdfType1Font(PdfDictionary dictionary) : base(dictionary) {
        }

        internal PdfType1Font(
            Formatting.PdfBasicFontFace documentFace, PdfToUnicodeCMap toUnicode,
            PdfSimpleFontWidths widths, PdfFontDescriptor fontDescriptor, PdfSimpleFontEncoding encoding,
            PdfSimpleFontEncoding implicitBaseEncoding
        ) : base(documentFace, toUnicode, widths, fontDescriptor, encoding, implicitBaseEncoding) {
        }

        internal override void Initialize() {
            base.Initialize();
            this.Subtype = PdfObjectType.Type1;
        }

        internal override PdfObjectType Subtype {
            get => this.GetSubtypeValue(true, false, expectedSubtypes);
            set => this.SetSubtypeValue(value, true, false, expectedSubtypes);
        }

        /// <summary>
        /// FontFile (a Type 1 program) takes priority over FontFile3.
        /// </summary>
        private protected override PdfFontProgram GetEmbeddedFontProgram() {
            var fontFile = this.FontDescriptor.FontFile;

            if (fontFile != null)
                return new PdfType1FontProgram(fontFile.ReadAll());

            fontFile = this.FontDescriptor.FontFile3;

            // From FontFile3, Type1C gives a compact program and OpenType an OpenType program. Any
            // other subtype, or no FontFile3, gives null.
            switch (fontFile?.Subtype) {
                case PdfObjectType.Type1C:
                    return new PdfCompactFontProgram(fontFile.ReadAll());
                case PdfObjectType.OpenType:
                    return new PdfOpenTypeFontProgram(fontFile.ReadAll());
                default:
                    return null;
            }
        }

        /// <summary>
        /// A Type 1 program supplies its own built-in encoding, and a compact program implies
        /// Standard. An OpenType program, or no program at all, gives null.
        /// </summary>
        protected override PdfSimpleFontEncoding GetEmbeddedFontProgramEncoding() =>
            this.EmbeddedFontProgram switch {
                PdfType1FontProgram type1FontProgram => type1FontProgram.Encoding,
                PdfCompactFontProgram => PdfSimpleFontEncodings.Standard,
                _ => null
            };
    }

    /// <summary>
    /// A CID font backed by a TrueType or OpenType program, whose CIDs are mapped to glyph indices
    /// through an optional CIDToGIDMap.
    /// </summary>
    internal sealed class PdfType2CIDFont : PdfCIDFont {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CIDToGIDMapEntryInfo = new PdfDictionaryEntryInfo(
            "CIDToGIDMap", PdfValueTypes.Name | PdfValueTypes.Stream, isRequired: false, minVersion: PdfVersion.PDF_1_0
        );

        /// <summary>
        /// Wrapped in Defined so that a missing entry (a null map) is remembered and not re-parsed
        /// on each read.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Defined<PdfCIDToGIDMap> cidToGidMap;

        internal static PdfType2CIDFont Create() {
            var font = new PdfType2CIDFont(PdfDictionary.Create());
            font.Initialize();
            return font;
        }

        static PdfType2CIDFont() {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(d => new PdfType2CIDFont(d)));
        }

        private PdfType2CIDFont(PdfDictionary dictionary) : base(dictionary) {
        }

        internal PdfType2CIDFont(
            PdfCIDSystemInfo characterCollection, PdfFontDescriptor fontDescriptor, PdfCIDFontWidths widths
        ) : base(characterCollection, fontDescriptor, widths) {
        }

        internal override void Initialize() {
            base.Initialize();
            this.Subtype = PdfObjectType.CIDFontType2;
        }

        internal override PdfObjectType Subtype {
            get => this.GetSubtypeValue(true, false, PdfObjectType.CIDFontType2);
            set => this.SetSubtypeValue(value, true, false, PdfObjectType.CIDFontType2);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PdfBasicObject CIDToGIDMapEntry => this.dictionary[CIDToGIDMapEntryInfo];

        /// <summary>
        /// Built once from the name or stream in the CIDToGIDMap entry. Type0 fonts compare it by
        /// reference to PdfCIDToGIDMap.Identity.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfCIDToGIDMap CIDToGIDMap => this.cidToGidMap.IsDefined ? this.cidToGidMap :
            (this.cidToGidMap = PdfCIDToGIDMap.FromNameOrStream(this.CIDToGIDMapEntry));

        /// <summary>
        /// When there is no CID-to-GID map at all, the mapping is identity and the CID itself is
        /// returned as the glyph index.
        /// </summary>
        internal ushort GetGlyphIndex(int cid) => this.CIDToGIDMap is { } cidToGidMap ? cidToGidMap[cid] : (ushort)cid;

        /// <summary>
        /// Same lookup order as the simple TrueType font: FontFile2, then FontFile3 only when its
        /// subtype is OpenType.
        /// </summary>
        protected override PdfFontProgram GetEmbeddedFontProgram() {
            var fontFile = this.FontDescriptor.FontFile2;

            if (fontFile != null)
                return new PdfOpenTypeFontProgram(fontFile.ReadAll());

            fontFile = this.FontDescriptor.FontFile3;

            if (fontFile is { Subtype: PdfObjectType.OpenType })
                return new PdfOpenTypeFontProgram(fontFile.ReadAll());

            return null;
        }
    }

    /// <summary>
    /// A simple font whose glyphs are defined in the PDF itself, with its own bounding box,
    /// glyph-space matrix and optional resources.
    /// </summary>
    internal sealed class PdfType3Font : PdfSimpleFont {
        /// <summary>
        /// FontBBox and FontMatrix are required entries, and Resources is optional.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo FontBBoxEntryInfo =
            new PdfDictionaryEntryInfo("FontBBox", PdfValueTypes.Array, isRequired: true);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo FontMatrixEntryInfo =
            new PdfDictionaryEntryInfo("FontMatrix", PdfValueTypes.Array, isRequired: true);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ResourcesEntryInfo =
            new PdfDictionaryEntryInfo("Resources", PdfValueTypes.Dictionary, isRequired: false);

        internal static PdfType3Font Create() {
            var font = new PdfType3Font(PdfDictionary.Create());
            font.Initialize();
            return font;
        }

        static PdfType3Font() {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(d => new PdfType3Font(d)));
        }

        private PdfType3Font(PdfDictionary dictionary) : base(dictionary) {
        }

        internal override void Initialize() {
            base.Initialize();
            this.Subtype = PdfObjectType.Type3;
        }

        internal override PdfObjectType Subtype {
            get => this.GetSubtypeValue(true, false, PdfObjectType.Type3);
            set => this.SetSubtypeValue(value, true, false, PdfObjectType.Type3);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public PdfRectangle FontBBox {
            // The array is wrapped as an attached PdfRectangle, so changes to the rectangle go to
            // the dictionary's array.
            get => this.dictionary.GetValue<PdfArray>(FontBBoxEntryInfo).GetOrCreateAttachedObject<PdfRectangle>();
            internal set => this.dictionary[FontBBoxEntryInfo] = value.Source.AsSettable();
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfMatrix FontMatrix {
            get => PdfMatrix.FromArray((PdfArray)this.dictionary[FontMatrixEntryInfo]);
            // The entry is required, so every matrix, identity included, is stored.
            set => this.dictionary[FontMatrixEntryInfo] = value.ToArray();
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfContentResources Resources {
            // Returns null when the Resources entry is absent, and otherwise the resources object
            // attached to that dictionary.
            get => ((PdfDictionary)this.dictionary[ResourcesEntryInfo])?.GetOrCreateAttachedObject<PdfContentResources>();
            set => this.dictionary[ResourcesEntryInfo] = value?.Dictionary.AsSettable();
        }

        /// <summary>
        /// Glyphs live in the font dictionary, so there is no font program to embed and, below, no
        /// program encoding.
        /// </summary>
        private protected override PdfFontProgram GetEmbeddedFontProgram() => null;

        protected override PdfSimpleFontEncoding GetEmbeddedFontProgramEncoding() => null;
    }
}
