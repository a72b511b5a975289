/*
 * Wraps a PDF font dictionary whose type flag defaults to CIDFontType2, and builds its
 * code-to-glyph mapping and its embedded font loader. The static constructor registers a factory
 * so existing dictionaries can be wrapped through PdfBasicCollection. CreateDefault instead starts
 * from an empty dictionary and fills in the defaults. CreateMap pairs the bqpi glyph list, or the
 * identity list when bqpi is null, with a TrueType character mapping, and CidMapping accepts a
 * code only when both of them agree.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class CidFontType2Dictionary : byd
{
    #region Constructors/Destructors

    static CidFontType2Dictionary() =>
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<CidFontType2Dictionary>(dictionary => new CidFontType2Dictionary(dictionary)));

    private CidFontType2Dictionary(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    internal CidFontType2Dictionary(CidSystemInfo systemInfo, FontDescriptor3 descriptor, GlyphWidthTable widths)
        : base(systemInfo, descriptor, widths)
    {
    }
    #endregion
    #region Methods

    internal override FontEncodingMap CreateMap(
        CacheEntry entry, bool strict) => new CidMapping(bqpi ?? GlyphIndexList.Identity, PdfTrueTypeFont.CharacterMapping.Create(entry, abou(), strict));

    /// <summary>
    /// InitializeDefaults has to run after construction so that the type flag is written into the
    /// new empty dictionary.
    /// </summary>
    internal static CidFontType2Dictionary CreateDefault()
    {
        var font = new CidFontType2Dictionary(PdfDictionary.Create());

        font.InitializeDefaults();

        return font;
    }

    internal override void InitializeDefaults()
    {
        base.InitializeDefaults();
        this.SetFontType(PdfObjectType.CIDFontType2);
    }

    [SpecialName]
    internal override PdfObjectType GetFontType() =>
        PdfObjectExtensions.GetOptionalFlagValue(this, true, false, PdfObjectType.CIDFontType2);

    [SpecialName]
    internal override void SetFontType(PdfObjectType value) =>
        PdfObjectExtensions.SetOptionalFlagValue(this, value, true, false, PdfObjectType.CIDFontType2);

    /// <summary>
    /// FontFile2 is used whenever it is present. FontFile3 is used only when its flags say OpenType
    /// and its loader yields a document. In every other case the result is null.
    /// </summary>
    protected override StreamHolderBase GetFontDescriptor()
    {
        var fontFile = aboc().FontFile2;

        if (fontFile != null)
            return new ResourceLoader(fontFile.ymk());

        fontFile = aboc().FontFile3;

        if (fontFile != null && fontFile.GetFlags() == PdfObjectType.OpenType)
        {
            var loader = new ResourceLoader(fontFile.ymk());

            if (loader.GetDocument() == null) return null;

            return loader;
        }

        return null;
    }
    #endregion

    #region ClassesNested

    internal sealed class CidMapping : FontEncodingMap
    {
        #region Constructors/Destructors

        public CidMapping(GlyphIndexList glyphs, PdfTrueTypeFont.CharacterMapping mapping)
        {
            this.glyphs = glyphs;
            this.mapping = mapping;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Fails when the code has no glyph in the list, and also when the mapping lacks that
        /// glyph; glyph is still set by TryGetGlyph.
        /// </summary>
        public override bool TryGetCid(
            int code, out int glyph) =>
                this.glyphs.TryGetGlyph(code, out glyph) && this.mapping.HasGlyph(glyph);

        #endregion
        #region Fields

        private readonly GlyphIndexList glyphs;
        private readonly PdfTrueTypeFont.CharacterMapping mapping;

        #endregion
    }
    #endregion
}
