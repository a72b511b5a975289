/*
 * Wraps a canonical glyph typeface, optionally paired with a device font and its name, for use by
 * glyph runs. Glyph mapping, advance widths, bold-simulation increments, whitespace outline
 * detection and Win32 name and style are each computed on first access and cached behind an
 * "initialized" flag. Cell metrics come from the typeface's font descriptor. Two faces are equal
 * when they share the typeface Id and the device font name, and GetHashCode combines the same two
 * values.
 */
using GemBox.Drawing.Legacy;
using GemBox.Drawing.Text.Fonts;
using System;
using System.Diagnostics;

namespace GemBox.Drawing.Text.Formatting
{
    internal sealed class GlyphRunFontFace : IEquatable<GlyphRunFontFace>
    {
        public CanonicalGlyphTypeface Typeface { get; private set; }

        /// <summary>
        /// Each flag marks whether its paired lazy value has been computed. A cached null or false
        /// is kept as it is and is not recomputed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool characterToGlyphInitialized;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool advanceWidthsInitialized;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool boldSimulationAdvanceIncrementInitialized;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICharacterToGlyphProvider characterToGlyph;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IGlyphMetricsProvider advanceWidths;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IGlyphMetricsProvider boldSimulationAdvanceIncrement;

        public CanonicalCompositeTypeface DeviceFont { get; private set; }

        public string DeviceFontName { get; private set; }

        public int UnitsPerEm { get; }

        /// <summary>
        /// Prefers the device font when one is set.
        /// </summary>
        internal CanonicalTypeface DeviceFontOrTypeface => DeviceFont ?? (CanonicalTypeface)Typeface;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool whitespaceHasOutlinesInitialized;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool whitespaceHasOutlines;
        /// <summary>
        /// True when the space glyph has a nonzero contour count. If the contour table is missing,
        /// the result is false.
        /// </summary>
        internal bool WhitespaceHasOutlines
        {
            get
            {
                if (!whitespaceHasOutlinesInitialized)
                {
                    if (CharacterToGlyph.TryGet(' ', out var whitespaceGlyphIndex))
                    {
                        var contours = this.Typeface.NumberOfContours;
                        this.whitespaceHasOutlines = contours != null && contours[whitespaceGlyphIndex] != 0;
                    }
                    else
                    {
                        // A typeface with no space glyph is treated as having whitespace outlines.
                        this.whitespaceHasOutlines = true;
                    }

                    this.whitespaceHasOutlinesInitialized = true;
                }

                return this.whitespaceHasOutlines;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool win32Initialized;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool win32Italic;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool win32Bold;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string win32Name;

        /// <summary>
        /// Takes the name from the Win32 font family, or else from the Win32 family-name string.
        /// Either source also supplies italic and bold from the Win32 style flags. If neither name
        /// exists, the plain family name is used and the styles come from the typeface axes.
        /// </summary>
        private void InitializeWin32()
        {
            this.win32Name = this.Typeface.Win32FontFamily?.FamilyName;

            if (this.win32Name == null)
            {
                this.win32Name = this.Typeface.GetStrings(FontStringId.Win32FamilyName)?.GetEnglishOrHighestEntry(false, true).Value;
            }

            if (this.win32Name != null)
            {
                this.win32Italic = (this.Typeface.Win32Styles & StyleSimulations.ItalicSimulation) != 0;
                this.win32Bold = (this.Typeface.Win32Styles & StyleSimulations.BoldSimulation) != 0;
            }
            else
            {
                this.win32Name = this.Typeface.GetStrings(FontStringId.FamilyName)?.GetEnglishOrHighestEntry(false, true).Value;
                // Any non-Normal style counts as italic, and any weight above Normal counts as
                // bold.
                this.win32Italic = this.Typeface.Axes.Style != FontStyles.Normal;
                this.win32Bold = this.Typeface.Axes.Weight > FontWeights.Normal;
            }

            this.win32Initialized = true;
        }

        internal string Win32Name
        {
            get
            {
                if (!this.win32Initialized)
                    this.InitializeWin32();

                return this.win32Name;
            }
        }

        internal bool Win32Italic
        {
            get
            {
                if (!this.win32Initialized)
                    this.InitializeWin32();

                return this.win32Italic;
            }
        }

        internal bool Win32Bold
        {
            get
            {
                if (!this.win32Initialized)
                    this.InitializeWin32();

                return this.win32Bold;
            }
        }

        internal FontDescriptor FontDescriptor => Typeface.FontDescriptor;

        internal string BaseFont => FontDescriptor.FontName ?? GetFallbackBaseFont();

        /// <summary>
        /// Bold and italic are appended only when they are not already simulated by the typeface.
        /// </summary>
        private string GetFallbackBaseFont()
        {
            var simulations = StyleSimulations.None;

            if (this.Win32Bold && !this.Typeface.IsBoldSimulated)
                simulations |= StyleSimulations.BoldSimulation;
            if (this.Win32Italic && !this.Typeface.IsObliqueSimulated)
                simulations |= StyleSimulations.ItalicSimulation;

            string styleName;
            switch (simulations)
            {
                case StyleSimulations.BoldSimulation:
                    styleName = ",Bold"; break;
                case StyleSimulations.ItalicSimulation:
                    styleName = ",Italic"; break;
                case StyleSimulations.BoldItalicSimulation:
                    styleName = ",BoldItalic"; break;
                default:
                    styleName = string.Empty; break;
            }

            // Spaces are removed from the name. For example, a non-simulated bold-italic "Times
            // New Roman" yields "TimesNewRoman,BoldItalic".
            return Win32Name.Replace(" ", string.Empty) + styleName;
        }

        internal int CellAscent => FontDescriptor.Ascender;

        /// <summary>
        /// The descender may be stored as a negative value, so its absolute value is used.
        /// </summary>
        internal int CellDescent => System.Math.Abs(FontDescriptor.Descender);

        internal int CellHeight => CellAscent + CellDescent;

        internal int CellLineGap => FontDescriptor.Leading;

        /// <summary>
        /// For example, an ascender of 800, a descender of -200 and leading of 100 give a cell
        /// height of 1000 and a line spacing of 1100.
        /// </summary>
        internal int CellLineSpacing => CellHeight + CellLineGap;

        /// <summary>
        /// Uses floating-point division; with the numbers above, 0.8 × 800 / 1000 = 0.64.
        /// </summary>
        internal double SubSuperScaling => 0.8 * CellAscent / CellHeight;

        internal bool ContainsGlyph(int c) =>
            CharacterToGlyph.TryGet(c, out _);

        /// <summary>
        /// Requires an exact match: italic must be exactly Italic and bold exactly Bold, so a
        /// SemiBold weight does not count as bold.
        /// </summary>
        internal bool IsItalicBold(bool italic, bool bold)
        {
            return italic == (Typeface.Axes.Style == FontStyles.Italic)
                && bold == (Typeface.Axes.Weight == FontWeights.Bold);
        }

        /// <summary>
        /// Creates an empty face with no typeface. Every lazy flag is preset, so the getters return
        /// their defaults instead of reading the null Typeface.
        /// </summary>
        internal GlyphRunFontFace()
        {
            this.characterToGlyphInitialized = true;
            this.advanceWidthsInitialized = true;
            this.boldSimulationAdvanceIncrementInitialized = true;
            this.whitespaceHasOutlinesInitialized = true;
            this.win32Initialized = true;
        }

        internal GlyphRunFontFace(CanonicalGlyphTypeface typeface, CanonicalCompositeTypeface deviceFont, string deviceFontName)
        {
            this.Typeface = typeface;
            this.DeviceFont = deviceFont;
            this.DeviceFontName = deviceFontName;
            // With a device font name, glyph metrics are taken on a fixed 1000-unit em; otherwise
            // the typeface's own units are used.
            this.UnitsPerEm = deviceFontName == null
                ? typeface.UnitsPerEm
                : 1000;
        }

        public ICharacterToGlyphProvider CharacterToGlyph
        {
            get
            {
                if (!characterToGlyphInitialized)
                {
                    characterToGlyph = this.Typeface?.CharacterToGlyph;
                    characterToGlyphInitialized = true;
                }

                return this.characterToGlyph;
            }
        }

        public IGlyphMetricsProvider AdvanceWidths
        {
            get
            {
                if (!this.advanceWidthsInitialized)
                {
                    this.advanceWidths = this.Typeface?.AdvanceWidths;
                    this.advanceWidthsInitialized = true;
                }

                return this.advanceWidths;
            }
        }

        public IGlyphMetricsProvider BoldSimulationAdvanceIncrement
        {
            get
            {
                if (!this.boldSimulationAdvanceIncrementInitialized)
                {
                    // The provider is created only for bold-simulated typefaces; otherwise this
                    // property stays null.
                    if (this.Typeface.IsBoldSimulated)
                        this.boldSimulationAdvanceIncrement = new BoldSimulationGlyphAdvanceIncrementProvider(
                            this.UnitsPerEm, this.Typeface.NumberOfContours);

                    this.boldSimulationAdvanceIncrementInitialized = true;
                }

                return this.boldSimulationAdvanceIncrement;
            }
        }

        /// <summary>
        /// Replaces the values that Equals and GetHashCode compare. The cached lazy values and
        /// UnitsPerEm are not changed.
        /// </summary>
        internal void Set(CanonicalGlyphTypeface typeface, CanonicalCompositeTypeface deviceFont, string deviceFontName)
        {
            this.Typeface = typeface;
            this.DeviceFont = deviceFont;
            this.DeviceFontName = deviceFontName;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GlyphRunFontFace))
                return false;

            var other = (GlyphRunFontFace)obj;

            return this.Equals(other);
        }

        /// <summary>
        /// Typefaces match when both are null or have equal Ids. Device font names are compared as
        /// strings, so two nulls are equal.
        /// </summary>
        public bool Equals(GlyphRunFontFace other)
        {
            return other != null
                && (Typeface != null ? other.Typeface != null && Typeface.Id.Equals(other.Typeface.Id) : other.Typeface == null)
                && DeviceFontName == other.DeviceFontName;
        }

        /// <summary>
        /// Uses the same inputs as Equals, so equal faces produce equal hashes. A face with a null
        /// Typeface hashes only its device font name, or 0 if that is also null.
        /// </summary>
        public override int GetHashCode()
        {
            int hash;

            if (Typeface != null)
            {
                hash = Typeface.Id.GetHashCode();

                if (DeviceFontName != null)
                    hash = unchecked(Hash.Multiply(hash) + DeviceFontName.GetHashCode());
            }
            else
            {
                hash = DeviceFontName?.GetHashCode() ?? 0;
            }

            return Hash.Scramble(hash);
        }

        /// <summary>
        /// Adds a fixed advance to every glyph that has outlines, widening glyphs that are
        /// emboldened by simulation.
        /// </summary>
        private sealed class BoldSimulationGlyphAdvanceIncrementProvider : IGlyphMetricsProvider
        {
            private readonly int increment;
            private readonly IGlyphMetricsProvider numberOfContours;

            public BoldSimulationGlyphAdvanceIncrementProvider(
                int unitsPerEm, IGlyphMetricsProvider numberOfContours)
            {
                // The increment is 2% of the em, rounded: 2048 units give 41 and 1000 units give
                // 20.
                increment = (int)(unitsPerEm * 0.02 + 0.5); // ~= (unitsPerEm / 50);
                this.numberOfContours = numberOfContours;
            }

            public int this[int glyphIndex]
            {
                get
                {
                    // Glyphs with zero contours, such as blanks, get no extra advance. Without a
                    // contour table, every glyph gets the increment.
                    if (numberOfContours != null && numberOfContours[glyphIndex] == 0)
                        return 0;

                    return this.increment;
                }
            }
        }
    }
}
