/*
 * Maps characters to single-byte codes and widths for a standard Type 1 font, spreading them over
 * two lazily created fonts: one using the font's default encoding and one with a custom encoding
 * for characters the default encoding lacks. Widths come from the device font width table, with a
 * fallback character when a character has no width. Each mapping is cached per character, and a
 * face built on a base face consults the base's mappings first. AcceptChanges writes widths,
 * encodings and ToUnicode maps into the fonts when new codes were added since its last call.
 */
using System;
using System.Collections.Generic;
using GemBox.Binary;
using GemBox.Collections;
using GemBox.Drawing;
using GemBox.Drawing.Text;
using GemBox.Drawing.Text.Formatting;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text.Formatting
{
    internal sealed class PdfStandardType1FontFace : PdfBasicFontFace
    {
        /// <summary>
        /// Face whose mappings are consulted before this face's own cache; null for a face built
        /// from font info.
        /// </summary>
        private readonly PdfStandardType1FontFace @base;
        private readonly PdfSimpleFontEncoding defaultEncoding;
        private readonly Dictionary<char, int> deviceFontWidths;
        /// <summary>
        /// Mappings added by this face, keyed by the character the caller asked for, which can
        /// differ from the character drawn after fallback.
        /// </summary>
        private readonly Dictionary<char, PdfBasicFontCharacterCodeAndWidth> cache = new Dictionary<char, PdfBasicFontCharacterCodeAndWidth>();
        private readonly bool isSymbolic;

        private PdfType1Font defaultEncodedFont;
        private PdfType1Font customEncodedFont;
        private PdfSimpleFontWidths defaultFontWidths;
        private PdfSimpleFontWidths customFontWidths;
        private PdfEmbeddedSimpleFontEncoding customEncoding;
        private PdfToUnicodeCMap defaultToUnicode;
        private PdfToUnicodeCMap customToUnicode;
        /// <summary>
        /// Byte storage shared by both ToUnicode maps; created by whichever font first needs a map.
        /// </summary>
        private ByteArrayRefBuilder toUnicodeBuffer;
        /// <summary>
        /// Counts recorded at the last AcceptChanges, so a font is rewritten only when its entries
        /// grew.
        /// </summary>
        private int lastCacheCount;
        private int lastDefaultFontWidthsCount, lastCustomFontWidthsCount;

        public PdfStandardType1FontFace(PdfStandardFontInfo fontInfo, Dictionary<char, int> deviceFontWidths)
            : base(PdfFontDescriptor.Create(fontInfo.FontDescriptor))
        {
            // The Standard encoding instance is swapped for StandardFormatting; the comparison is
            // by reference, through the cast to object.
            this.defaultEncoding = (object)fontInfo.Encoding == PdfSimpleFontEncodings.Standard ? PdfSimpleFontEncodings.StandardFormatting : fontInfo.Encoding;
            this.deviceFontWidths = deviceFontWidths;
            this.isSymbolic = PdfFontDescriptorFlagsHelper.IsSymbolic(this.fontDescriptor.Flags);
        }

        public PdfStandardType1FontFace(PdfStandardType1FontFace @base)
            : base(PdfFontDescriptor.Create(@base.fontDescriptor))
        {
            this.@base = @base;
            this.defaultEncoding = @base.defaultEncoding;
            this.deviceFontWidths = @base.deviceFontWidths;
            this.isSymbolic = @base.isSymbolic;
        }

        private PdfType1Font DefaultEncodedFont
        {
            get
            {
                if (this.defaultEncodedFont == null)
                {
                    // Only a symbolic font gets a ToUnicode map for its default-encoded codes;
                    // otherwise defaultToUnicode stays null and AcceptChanges skips it.
                    if (this.isSymbolic)
                    {
                        this.defaultToUnicode = new PdfToUnicodeCMap(null, PdfToUnicodeCMaps.OneByteCodespaceRanges,
                            new Dictionary<ByteArraySegment, ByteArraySegment>());

                        if (this.toUnicodeBuffer == null)
                            this.toUnicodeBuffer = new ByteArrayRefBuilder();
                    }

                    // The widths table is created together with the font, so defaultFontWidths is
                    // null until this getter first runs.
                    this.defaultEncodedFont = new PdfType1Font(this, this.defaultToUnicode, this.defaultFontWidths = new PdfSimpleFontWidths(),
                        this.fontDescriptor, null, this.defaultEncoding);
                }

                return this.defaultEncodedFont;
            }
        }

        private PdfType1Font CustomEncodedFont
        {
            get
            {
                if (this.customEncodedFont == null)
                {
                    // The custom font always carries its own encoding and ToUnicode map, as its
                    // codes are assigned here rather than taken from an existing encoding.
                    this.customEncoding = new PdfEmbeddedSimpleFontEncoding();
                    this.customToUnicode = new PdfToUnicodeCMap(null, PdfToUnicodeCMaps.OneByteCodespaceRanges,
                        new Dictionary<ByteArraySegment, ByteArraySegment>());

                    if (this.toUnicodeBuffer == null)
                        this.toUnicodeBuffer = new ByteArrayRefBuilder();

                    this.customEncodedFont = new PdfType1Font(this, this.customToUnicode, this.customFontWidths = new PdfSimpleFontWidths(),
                        this.fontDescriptor, this.customEncoding, null);
                }

                return this.customEncodedFont;
            }
        }

        public override bool IsNonStandard => false;

        public override double UnitFactor => 1;

        /// <summary>
        /// Freezes the font dictionaries created so far; a font still null at this point is neither
        /// created nor frozen.
        /// </summary>
        public override void Seal()
        {
            if (!this.IsSealed)
            {
                base.Seal();

                this.defaultEncodedFont?.Dictionary.SetDeepReadOnly();
                this.customEncodedFont?.Dictionary.SetDeepReadOnly();
            }
        }

        /// <summary>
        /// Checks the base chain first, so a character mapped by a base face keeps the base's font
        /// and code.
        /// </summary>
        private new bool TryGetFontCharacterCodeAndWidth(char ch, out PdfBasicFontCharacterCodeAndWidth fontCharacterCodeAndWidth)
        {
            if (this.@base != null)
            {
                if (this.@base.TryGetFontCharacterCodeAndWidth(ch, out fontCharacterCodeAndWidth))
                    return true;
            }

            return this.cache.TryGetValue(ch, out fontCharacterCodeAndWidth);
        }

        /// <summary>
        /// Picks the first fallback character that has a device width and replaces chars with a
        /// one-character segment of the fallback list; when none has a width, width is 0 and chars
        /// is unchanged.
        /// </summary>
        private bool TryGetFallbackChar(ref ArrayListSegment<char> chars, out int width)
        {
            var deviceFontFallbackChars = DefaultTextFormatter.DeviceFontFallbackChars;

            for (int i = 0; i < deviceFontFallbackChars.Count; i++)
            {
                char ch = deviceFontFallbackChars[i];

                if (this.deviceFontWidths.TryGetValue(ch, out width))
                {
                    chars = new ArrayListSegment<char>(deviceFontFallbackChars, i, 1);
                    return true;
                }
            }

            width = 0;
            return false;
        }

        public override PdfBasicFont GetFontCharacterCodeAndWidth(int glyph,
            ArrayListSegment<char> chars, out byte? characterCodeHigh, out byte characterCode,
            out int width, out bool addReplacementText)
        {
            addReplacementText = false;

            // Only the first character is looked up, even for a longer cluster; the whole segment
            // still goes into the ToUnicode map.
            char ch = chars[0];

            if (this.TryGetFontCharacterCodeAndWidth(ch, out var fontCharacterCodeAndWidth))
            {
                characterCodeHigh = fontCharacterCodeAndWidth.CharacterCodeHigh;
                characterCode = fontCharacterCodeAndWidth.CharacterCode;
                width = fontCharacterCodeAndWidth.Width;

                return fontCharacterCodeAndWidth.Font;
            }
            else
            {
                var drawingChar = ch;

                // A character without a device width is drawn as a fallback character; if there is
                // no fallback either, the original character is used with width 0.
                if (!this.deviceFontWidths.TryGetValue(drawingChar, out width))
                {
                    if (this.TryGetFallbackChar(ref chars, out width))
                        drawingChar = chars[0];
                }

                characterCodeHigh = default;
                PdfType1Font font;

                // A non-negative byte from the default encoding selects the default-encoded font;
                // a negative result sends the character to the custom encoding, which returns the
                // code it assigns.
                int characterCodeInt = this.defaultEncoding.GetByte(drawingChar);
                {
                    if (characterCodeInt >= 0)
                    {
                        font = this.DefaultEncodedFont;

                        characterCode = (byte)characterCodeInt;
                        this.defaultFontWidths.Add(characterCode, width);

                        if (this.isSymbolic)
                            this.defaultToUnicode.Add(characterCode, chars, this.toUnicodeBuffer);
                    }
                    else
                    {
                        font = this.CustomEncodedFont;

                        characterCode = this.customEncoding.Add(drawingChar);
                        this.customFontWidths.Add(characterCode, width);

                        // The ToUnicode entry maps the code to chars, which after a fallback holds
                        // the fallback character rather than the original.
                        this.customToUnicode.Add(characterCode, chars, this.toUnicodeBuffer);
                    }
                }

                // Cached under the original character, so a later request for it returns the same
                // font, code and width, including a fallback choice.
                this.cache.Add(ch, new PdfBasicFontCharacterCodeAndWidth(
                    font, characterCodeHigh, characterCode, width, chars));

                return font;
            }
        }

        /// <summary>
        /// Returns a full font from the base chain if one exists, else this face's default font
        /// once GetNotSubsetFont has flagged it, else null.
        /// </summary>
        private PdfBasicFont GetNotSubsetFontBase()
        {
            if (this.@base != null && this.@base.GetNotSubsetFontBase() is PdfBasicFont notSubsetFont)
                return notSubsetFont;

            if (this.isNotSubset)
                return this.defaultEncodedFont;

            return null;
        }

        /// <summary>
        /// Switches this face to a full font once: each default-encoding character except U+FFFD
        /// that this face has not cached gets its device width, a cache entry and, for symbolic
        /// fonts, a ToUnicode entry, and the changes are saved immediately.
        /// </summary>
        public override PdfBasicFont GetNotSubsetFont()
        {
            if (this.@base != null && this.@base.GetNotSubsetFontBase() is PdfBasicFont notSubsetFont)
                return notSubsetFont;

            if (this.isNotSubset == false)
            {
                this.isNotSubset = true;

                var defaultEncodedFont = this.DefaultEncodedFont;
                var defaultEncodingChars = new ArrayList<char>(this.defaultEncoding.Characters);

                for (int i = 0; i < defaultEncodingChars.Count; i++)
                {
                    char ch = defaultEncodingChars[i];

                    if (ch != '\uFFFD')
                    {
                        if (this.cache.ContainsKey(ch) == false)
                        {
                            byte characterCode = (byte)this.defaultEncoding.GetByte(ch);
                            // Every character of the default encoding must have a device width
                            // here; the dictionary indexer throws otherwise.
                            int width = this.deviceFontWidths[ch];

                            this.defaultFontWidths.Add(characterCode, width);
                            var chars = new ArrayListSegment<char>(defaultEncodingChars, i, 1);

                            if (this.isSymbolic)
                                this.defaultToUnicode.Add(characterCode, chars, this.toUnicodeBuffer);

                            this.cache.Add(ch, new PdfBasicFontCharacterCodeAndWidth(defaultEncodedFont, default, characterCode, width, chars));
                        }
                    }
                }

                this.AcceptChanges();
            }

            // Later calls skip the filling and return the same default font.
            return this.defaultEncodedFont;
        }

        /// <summary>
        /// Example: the cache grows from 5 to 7 entries, default widths from 5 to 6 and custom
        /// widths from 0 to 1; both fonts are saved and all three counters updated. With nothing
        /// new since the last call, the cache check stops all work.
        /// </summary>
        public override void AcceptChanges()
        {
            if (this.cache.Count > this.lastCacheCount)
            {
                if (this.defaultEncodedFont != null && this.defaultFontWidths.Count > this.lastDefaultFontWidthsCount)
                {
                    this.defaultEncodedFont.SaveWidths();

                    if (this.defaultToUnicode != null)
                        this.defaultEncodedFont.SaveToUnicode();

                    this.lastDefaultFontWidthsCount = this.defaultFontWidths.Count;
                }

                if (this.customEncodedFont != null && this.customFontWidths.Count > this.lastCustomFontWidthsCount)
                {
                    this.customEncodedFont.SaveWidths();
                    // The custom font also saves its encoding, since its codes grow as characters
                    // are added.
                    this.customEncodedFont.SaveEncoding(this.customEncoding);
                    this.customEncodedFont.SaveToUnicode();

                    this.lastCustomFontWidthsCount = this.customFontWidths.Count;
                }

                this.lastCacheCount = this.cache.Count;
            }
        }
    }
}
