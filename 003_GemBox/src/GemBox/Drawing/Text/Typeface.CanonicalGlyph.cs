/*
 * Presents one parsed font as a non-composite typeface whose identity is a font URI plus style
 * simulations. Font metrics are converted from design units to fractions of the em. Glyph metric
 * providers are widened when bold is simulated. Localized names are returned with fallbacks to the
 * Win32 name records. Static factories derive bold-, oblique- and Win32-simulated faces that share
 * the same font object and differ only in their identifier and adjusted data. Family links start
 * as null, so SetFontFamily and SetWin32FontFamily must run after construction and before
 * FontFamily or Win32FontFamily is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GemBox.Collections;
using GemBox.Drawing.Legacy;
using GemBox.Drawing.Text.Fonts;

namespace GemBox.Drawing.Text
{
    /// <summary>
    /// Several instances can wrap the same GlyphFont, for example a source face and its simulated
    /// copies, so anything read through the font is shared between them, while Id and
    /// fontAdjustedData are per instance.
    /// </summary>
    internal sealed class CanonicalGlyphTypeface : CanonicalTypeface, IGlyphTypeface, IEquatable<IGlyphTypeface>
    {
        #region Private fields

        /// <summary>
        /// Used as the first key in IsOfHigherPriorityThan, where the face with the larger index
        /// wins.
        /// </summary>
        internal readonly int fontDirectoryUriIndex;
        private readonly GlyphFont font;
        /// <summary>
        /// Axes, names and Win32 styles for this instance, produced by one of the ToSimulated*
        /// methods; this is where a simulated face differs from the face it was derived from.
        /// </summary>
        private readonly GlyphFontAdjustedData fontAdjustedData;

        /// <summary>
        /// Lazy cache for PostScriptName. Null means not yet looked up, and an empty string means a
        /// lookup found no entry.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string? postScriptName;
        /// <summary>
        /// Lazy cache for Panose; it stays null until the first read.
        /// </summary>
        private Panose1? panose;

        #endregion

        #region File/HarfBuzz

        /// <summary>
        /// Delegates to the wrapped font object, which simulated copies and clones of this typeface
        /// also hold.
        /// </summary>
        internal HarfBuzzSharp.Face GetHarfBuzz()
        {
            return this.font.GetHarfBuzz();
        }

        internal void ResetHarfBuzz()
        {
            this.font.ResetHarfBuzz();
        }

        #endregion

        public GlyphTypefaceIdentifier Id { get; }

        #region Constructors

        /// <summary>
        /// Builds the adjusted data from the font's own adjusted data and the simulations in the
        /// id, so an id carrying BoldSimulation gets bold-adjusted axes. Faces built here are never
        /// marked as Win32-simulated.
        /// </summary>
        internal CanonicalGlyphTypeface(GlyphTypefaceIdentifier id, int fontDirectoryUriIndex, GlyphFont font)
            : this(id, fontDirectoryUriIndex, font, font.AdjustedData.ToSimulated(id.StyleSimulations), false)
        { }

        /// <summary>
        /// Used by the static factories, which pass adjusted data they have already simulated and
        /// state whether the face is Win32-simulated.
        /// </summary>
        private CanonicalGlyphTypeface(GlyphTypefaceIdentifier id, int fontDirectoryUriIndex, GlyphFont font,
            GlyphFontAdjustedData fontAdjustedData, bool isWin32Simulated)
        {
            this.Id = id;
            this.fontDirectoryUriIndex = fontDirectoryUriIndex;
            this.font = font;
            this.fontAdjustedData = fontAdjustedData;
            this.IsWin32Simulated = isWin32Simulated;
        }

        #endregion

        #region Internal properties

        public override bool IsComposite => false;
        internal override int FontDirectoryUriIndex => fontDirectoryUriIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CanonicalGlyphFontFamily FontFamily { get; private set; } = null!;
        protected override CanonicalFontFamily FontFamilyCore => FontFamily;

        public override TypefaceAxes Axes
        {
            get => this.fontAdjustedData.Axes;
            // Axes are fixed by fontAdjustedData at construction, so assigning them always throws.
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }

        internal void SetFontFamily(CanonicalGlyphFontFamily value)
        {
            this.FontFamily = value;
        }
        /// <summary>
        /// Casts the argument, so passing a family that is not a CanonicalGlyphFontFamily throws
        /// InvalidCastException.
        /// </summary>
        internal override void SetFontFamily(CanonicalFontFamily value)
        {
            this.SetFontFamily((CanonicalGlyphFontFamily)value);
        }

        #region Win32

        /// <summary>
        /// Null until SetWin32FontFamily is called; Clone resets it to null.
        /// </summary>
        internal CanonicalWin32FontFamily Win32FontFamily { get; private set; } = null!;

        internal void SetWin32FontFamily(CanonicalWin32FontFamily value)
        {
            this.Win32FontFamily = value;
        }

        internal StyleSimulations Win32Styles => this.fontAdjustedData.Win32Styles;
        /// <summary>
        /// True only for faces built by CreateSimulatedWin32BoldFace or
        /// CreateSimulatedWin32ItalicFace.
        /// </summary>
        internal bool IsWin32Simulated { get; }

        #endregion

        #region GlyphTypeface - Simulations/Adjustments

        /// <summary>
        /// Both simulation flags are read from Id.StyleSimulations, not from the adjusted data.
        /// </summary>
        public override bool IsBoldSimulated => (this.Id.StyleSimulations & StyleSimulations.BoldSimulation) != 0;
        public override bool IsObliqueSimulated => (this.Id.StyleSimulations & StyleSimulations.ItalicSimulation) != 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IEnumerable<KeyValuePair<CultureInfo, string>> AdjustedFamilyNames => this.fontAdjustedData.FamilyNames;
        internal override IEnumerable<KeyValuePair<CultureInfo, string>> AdjustedFaceNames => this.fontAdjustedData.FaceNames;

        internal FontFormat GlyphOutlineFormat => this.font.Format;

        #endregion

        #region GlyphTypeface - Metrics/Source outlines

        /// <summary>
        /// Each metric divides design units by UnitsPerEm. For example, a height of 2355 with
        /// UnitsPerEm 2048 gives about 1.15 em. The double cast keeps the division from truncating
        /// to an integer.
        /// </summary>
        public double Height => (double)this.font.Height / this.font.UnitsPerEm;
        public override double Baseline => (double)this.font.Baseline / this.font.UnitsPerEm;
        internal override double BaselineWithHalfLineGap => this.font.BaselineWithHalfLineGap / this.font.UnitsPerEm;
        public override double LineSpacing => (double)this.font.LineSpacing / this.font.UnitsPerEm;
        public override double CapsHeight
        {
            get => (double)this.font.CapsHeight / this.font.UnitsPerEm;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }
        public override double XHeight
        {
            get => (double)this.font.XHeight / this.font.UnitsPerEm;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }

        public override double UnderlinePosition
        {
            get => (double)this.font.UnderlinePosition / this.font.UnitsPerEm;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }
        public override double UnderlineThickness
        {
            get => (double)this.font.UnderlineThickness / this.font.UnitsPerEm;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }
        public override double StrikethroughPosition
        {
            get => (double)this.font.StrikethroughPosition / this.font.UnitsPerEm;
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }
        public override double StrikethroughThickness
        {
            get
            {
                // A font that stores 0 here takes the underline thickness instead. For example, an
                // underline of 100 units with UnitsPerEm 2048 gives about 0.049 em.
                int strikethroughThickness = this.font.StrikethroughThickness;
                if (strikethroughThickness == 0)
                {
                    strikethroughThickness = this.font.UnderlineThickness;
                }

                return (double)strikethroughThickness / this.font.UnitsPerEm;
            }
            set => throw new NotSupportedException("The object is marked 'Read Only'.");
        }

        public override ushort EmbeddingRightsOpenType => this.font.EmbeddingRightsOpenType;

        internal bool IsVariable => this.font.IsVariable;
        public bool Symbol => this.font.Symbol;
        internal int UnitsPerEm => this.font.UnitsPerEm;
        public int GlyphCount => this.font.GlyphCount;
        public FontEmbeddingRight EmbeddingRights => this.font.EmbeddingRights;
        public double Version => this.font.Version;
        public ICharacterToGlyphProvider CharacterToGlyph => this.font.CharacterToGlyph;

        internal IGlyphMetricsProvider NumberOfContours => this.font.NumberOfContours;

        /// <summary>
        /// When the font has no advance widths, every glyph reports 0 and no bold increment is
        /// applied. Otherwise bold simulation wraps the provider so that glyphs with outlines grow.
        /// </summary>
        public IGlyphMetricsProvider AdvanceWidths
        {
            get
            {
                IGlyphMetricsProvider? advanceWidths = this.font.AdvanceWidths;
                if (advanceWidths == null)
                {
                    return ZeroGlyphMetricsProvider.Instance;
                }

                if (this.IsBoldSimulated)
                {
                    advanceWidths = new BoldSimulationGlyphMetricsProvider(this.font.UnitsPerEm,
                        advanceWidths, this.font.NumberOfContours);
                }

                return advanceWidths;
            }
        }

        public IGlyphMetricsProvider AdvanceHeights
        {
            get
            {
                // When the font has no vertical advances, every glyph gets ascender plus the
                // absolute descender. For example, 1800 and -500 give 2300. Math.Abs makes the sum
                // the same whichever sign the descender is stored with.
                IGlyphMetricsProvider advanceHeights = this.font.AdvanceHeights;
                if (advanceHeights == null)
                {
                    advanceHeights = new UniformGlyphMetricsProvider(this.font.Ascender + Math.Abs(this.font.Descender));
                }

                // The bold increment is added after the fallback, so the uniform height is also
                // widened for glyphs with outlines.
                if (this.IsBoldSimulated)
                {
                    advanceHeights = new BoldSimulationGlyphMetricsProvider(this.font.UnitsPerEm,
                        advanceHeights, this.font.NumberOfContours);
                }

                return advanceHeights;
            }
        }

        public IGlyphMetricsProvider LeftSideBearings
        {
            get
            {
                IGlyphMetricsProvider? leftSideBearings = this.font.LeftSideBearings;
                if (leftSideBearings == null)
                {
                    return ZeroGlyphMetricsProvider.Instance;
                }

                if (this.IsObliqueSimulated)
                {
                    throw new TODOException("Update left side bearings the same way as WPF does.");
                }

                return leftSideBearings;
            }
        }

        public IGlyphMetricsProvider RightSideBearings
        {
            get
            {
                IGlyphMetricsProvider? rightSideBearings = this.font.RightSideBearings;

                if (this.IsObliqueSimulated)
                {
                    throw new TODOException("Update right side bearings the same way as WPF does.");
                }

                if (this.IsBoldSimulated)
                {
                    throw new TODOException("Update right side bearings the same way as WPF does" +
                        " for 135 out of 279 (19 out of 116 Windows) font files.");
                }

                // Without bearings in the font, every glyph reports 0.
                return rightSideBearings ?? ZeroGlyphMetricsProvider.Instance;
            }
        }

        public IGlyphMetricsProvider TopSideBearings
        {
            get
            {
                // Without top bearings in the font, every glyph reports 0.
                IGlyphMetricsProvider? topSideBearings = this.font.TopSideBearings;
                if (topSideBearings == null)
                {
                    if (this.IsBoldSimulated && this.font.AdvanceHeights == null)
                    {
                        throw new TODOException("Update top side bearings the same way as WPF does" +
                            " it for file:///C:/WINDOWS/FONTS/REFSPCL.TTF.");
                    }

                    return ZeroGlyphMetricsProvider.Instance;
                }

                return topSideBearings;
            }
        }
        /// <summary>
        /// Both of these fall back to all-zero providers when the font lacks the data.
        /// </summary>
        public IGlyphMetricsProvider BottomSideBearings =>
            this.font.BottomSideBearings ?? ZeroGlyphMetricsProvider.Instance;
        public IGlyphMetricsProvider DistancesFromHorizontalBaselineToBlackBoxBottom =>
            this.font.DistancesFromHorizontalBaselineToBlackBoxBottom ?? ZeroGlyphMetricsProvider.Instance;

        #region Glyph metrics providers

        /// <summary>
        /// Shared singleton that returns 0 for every index, including out-of-range ones.
        /// </summary>
        private sealed class ZeroGlyphMetricsProvider : IGlyphMetricsProvider
        {
            public static readonly ZeroGlyphMetricsProvider Instance = new ZeroGlyphMetricsProvider();

            private ZeroGlyphMetricsProvider()
            { }

            public int this[int glyphIndex] => 0;
        }

        /// <summary>
        /// Returns the same value for every glyph index and does no range check.
        /// </summary>
        private sealed class UniformGlyphMetricsProvider : IGlyphMetricsProvider
        {
            private readonly int value;

            public UniformGlyphMetricsProvider(int value)
            {
                this.value = value;
            }

            public int this[int glyphIndex] => this.value;
        }

        /// <summary>
        /// Adds a fixed increment proportional to the em size on top of another provider.
        /// </summary>
        private sealed class BoldSimulationGlyphMetricsProvider : IGlyphMetricsProvider
        {
            private readonly int increment;
            private readonly IGlyphMetricsProvider provider;
            private readonly IGlyphMetricsProvider? numberOfContours;

            public BoldSimulationGlyphMetricsProvider(int unitsPerEm, IGlyphMetricsProvider provider,
                IGlyphMetricsProvider? numberOfContours)
            {
                // The increment is 2% of the em size, rounded half up by adding 0.5 before
                // truncating. UnitsPerEm 2048 gives 40.96 + 0.5, which is 41. UnitsPerEm 1000
                // gives 20.5, which truncates to 20.
                this.increment = (int)(unitsPerEm * 0.02 + 0.5);
                this.provider = provider;
                this.numberOfContours = numberOfContours;
            }

            public int this[int glyphIndex]
            {
                get
                {
                    int metric = this.provider[glyphIndex];
                    // A metric of 0 and a glyph with zero contours are returned unchanged. When no
                    // contour provider exists, only the zero-metric test applies.
                    if (metric == 0 || (this.numberOfContours != null && this.numberOfContours[glyphIndex] == 0))
                    {
                        return metric;
                    }

                    return metric + this.increment;
                }
            }
        }

        #endregion

        #region GetGlyphMetrics

        /// <summary>
        /// Returns a read-only view rather than a copy; every value is computed from the provider
        /// at the moment it is read.
        /// </summary>
        public IDictionary<ushort, double> GetGlyphMetrics(IGlyphMetricsProvider glyphMetricsProvider)
        {
            return new GlyphMetricsDictionary(this.font.GlyphCount, this.font.UnitsPerEm, glyphMetricsProvider);
        }

        /// <summary>
        /// Keys are the glyph indexes 0 to Count-1 and values are metrics in em units. Mutating
        /// members either throw or report failure.
        /// </summary>
        [DebuggerTypeProxy(typeof(DictionaryDebugView<ushort, double>))]
        [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
        private sealed class GlyphMetricsDictionary : IDictionary<ushort, double>
        {
            internal GlyphMetricsDictionary(int glyphCount, int unitsPerEm, IGlyphMetricsProvider provider)
            {
                this.Count = glyphCount;
                this.unitsPerEm = unitsPerEm;
                this.provider = provider;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [Obfuscation]
            private string DebuggerDisplay
            {
                get => string.Format(null, "Count = {0}", this.Count);
            }

            public bool IsReadOnly => true;

            public int Count { get; }

            /// <summary>
            /// Builds a fresh array on each access.
            /// </summary>
            public ICollection<ushort> Keys
            {
                get
                {
                    ushort[] values = new ushort[this.Count];
                    for (ushort i = 0; i < values.Length; i++)
                    {
                        values[i] = i;
                    }

                    return values;
                }
            }

            public ICollection<double> Values
            {
                get
                {
                    double[] values = new double[this.Count];
                    for (ushort i = 0; i < values.Length; i++)
                    {
                        values[i] = this[i];
                    }

                    return values;
                }
            }

            public double this[ushort key]
            {
                // For example, a provider value of 1024 with UnitsPerEm 2048 reads as 0.5.
                get => (double)provider[key] / this.unitsPerEm;
                set => throw new NotSupportedException();
            }

            /// <summary>
            /// An index outside the glyph range yields false and NaN instead of throwing.
            /// </summary>
            public bool TryGetValue(ushort key, out double value)
            {
                bool contains = this.ContainsKey(key);
                value = contains ? this[key] : double.NaN;

                return contains;
            }

            /// <summary>
            /// With 300 glyphs, key 299 is present and key 300 is not.
            /// </summary>
            public bool ContainsKey(ushort key)
            {
                return key < this.Count;
            }

            public bool Contains(KeyValuePair<ushort, double> item)
            {
                // Compares exact doubles, so a value that was computed differently may fail to
                // match.
                return this.ContainsKey(item.Key) && item.Value == this[item.Key];
            }

            public void Add(ushort key, double value)
            {
                throw new NotSupportedException();
            }

            public void Add(KeyValuePair<ushort, double> item)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Both Remove overloads report false instead of throwing, while Add and Clear throw.
            /// </summary>
            public bool Remove(ushort key)
            {
                return false;
            }

            public bool Remove(KeyValuePair<ushort, double> item)
            {
                return false;
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Writes Count entries starting at arrayIndex. An array that is too short throws
            /// IndexOutOfRangeException part way through, leaving earlier entries written.
            /// </summary>
            public void CopyTo(KeyValuePair<ushort, double>[] array, int arrayIndex)
            {
                for (ushort i = 0; i < this.Count; i++)
                {
                    array[arrayIndex + i] = new KeyValuePair<ushort, double>(i, this[i]);
                }
            }

            /// <summary>
            /// Yields pairs lazily in glyph index order.
            /// </summary>
            public IEnumerator<KeyValuePair<ushort, double>> GetEnumerator()
            {
                for (ushort i = 0; i < this.Count; i++)
                {
                    yield return new KeyValuePair<ushort, double>(i, this[i]);
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly int unitsPerEm;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly IGlyphMetricsProvider provider;
        }

        #endregion

        #endregion

        #region GlyphTypeface - Localized strings

        /// <summary>
        /// Returns null instead of an empty dictionary when no family name survives the GetStrings
        /// fallbacks. The Win32 variant below returns its result even when it is empty.
        /// </summary>
        public IDictionary<CultureInfo, string>? FamilyNames =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.FamilyName))
            is { Count: > 0 } familyNames ? familyNames : null;

        public IDictionary<CultureInfo, string> Win32FamilyNames =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.Win32FamilyName));

        /// <summary>
        /// Like FamilyNames, this returns null when the fallback-aware face names are empty.
        /// </summary>
        public IDictionary<CultureInfo, string>? FaceNames =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.FaceName))
            is { Count: > 0 } faceNames ? faceNames : null;

        public IDictionary<CultureInfo, string> Win32FaceNames =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.Win32FaceName));

        public IDictionary<CultureInfo, string> VersionStrings =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.VersionString));

        public IDictionary<CultureInfo, string> Descriptions =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.Description));

        public IDictionary<CultureInfo, string> ManufacturerNames =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.ManufacturerName));

        public IDictionary<CultureInfo, string> DesignerNames =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.DesignerName));

        public IDictionary<CultureInfo, string> DesignerUrls =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.DesignerUrl));

        public IDictionary<CultureInfo, string> VendorUrls =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.VendorUrl));

        public IDictionary<CultureInfo, string> LicenseDescriptions =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.LicenseDescription));

        public IDictionary<CultureInfo, string> Copyrights =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.Copyright));

        public IDictionary<CultureInfo, string> Trademarks =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.Trademark));

        public IDictionary<CultureInfo, string> SampleTexts =>
            LocalizedStringsHelper.SortCultures(this.GetStrings(FontStringId.SampleText));

        /// <summary>
        /// Reads the font's PostScript records directly, bypassing the fallbacks in GetStrings, and
        /// keeps only the primary English entry.
        /// </summary>
        internal string PostScriptName
        {
            get
            {
                if (this.postScriptName == null)
                {
                    KeyValuePair<CultureInfo, string> entry = LocalizedStringsHelper.GetPrimaryEnglishEntry(
                        this.font.GetStrings(FontStringId.PostScriptName));

                    if (entry.Value != null)
                    {
                        this.postScriptName = entry.Value;
                    }
                    else
                    {
                        // The empty string is cached so that a font without the entry is not
                        // searched again on later reads.
                        this.postScriptName = string.Empty;
                    }
                }

                return this.postScriptName;
            }
        }

        internal Panose1 Panose
        {
            get
            {
                if (!this.panose.HasValue)
                {
                    // Copied from the font on first access; later reads use the cached value.
                    this.panose = this.font.Panose;
                }

                return this.panose.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Symbol fonts always report 2, whatever charset the font itself records.
        /// </summary>
        internal byte Charset =>
            this.Symbol ? (byte)2 : this.font.Charset;

        #endregion

        #region GlyphTypeface - Other

        public Stream GetFontStream()
        {
            // Opens the file of the wrapped font, so simulated faces return the same file's data
            // as their source face.
            return this.font.File.Open();
        }

        /// <summary>
        /// Computes a subset of the font by including only the specified glyphs.
        /// </summary>
        /// <param name="glyphs">A collection of glyph indexes.</param>
        public byte[] ComputeSubset(ICollection<ushort> glyphs)
        {
            return this.font.ComputeSubset(glyphs);
        }

        #endregion

        #endregion

        #region Internal methods

        /// <summary>
        /// Applies fallbacks for the two typographic name ids; every other id is passed straight to
        /// the font.
        /// </summary>
        internal IEnumerable<KeyValuePair<CultureInfo, string>> GetStrings(FontStringId stringId)
        {
            switch (stringId)
            {
                case FontStringId.FamilyName:
                    IEnumerable<KeyValuePair<CultureInfo, string>>? familyName =
                        this.font.GetStrings(FontStringId.FamilyName);

                    if (familyName != null)
                    {
                        // When the family name list exists but is empty, the Win32 family name is
                        // returned instead. A null list yields null.
                        return familyName.Any() ? familyName : this.font.GetStrings(FontStringId.Win32FamilyName);
                    }

                    return null!;

                case FontStringId.FaceName:
                    IEnumerable<KeyValuePair<CultureInfo, string>>? faceName =
                        this.font.GetStrings(FontStringId.FaceName);

                    if (faceName != null)
                    {
                        // The typographic face name is used only when both it and the typographic
                        // family name are non-empty; otherwise the Win32 face name is used, so the
                        // face and family names come from the same naming scheme.
                        return faceName.Any() && this.font.GetStrings(FontStringId.FamilyName).Any()
                            ? faceName
                            : this.font.GetStrings(FontStringId.Win32FaceName);
                    }

                    return null!;

                default:
                    return this.font.GetStrings(stringId);
            }
        }

        #region Overrides

        protected override CanonicalTypeface CloneCore()
        {
            return this.Clone();
        }

        /// <summary>
        /// MemberwiseClone copies Id, the index, the font references and the caches. The family
        /// links are cleared so that the clone can be attached to another family through
        /// SetFontFamily.
        /// </summary>
        internal CanonicalGlyphTypeface Clone()
        {
            var result = (CanonicalGlyphTypeface)this.MemberwiseClone();
            result.FontFamily = null!;
            result.Win32FontFamily = null!;

            return result;
        }

        #endregion

        /// <summary>
        /// Orders faces by fontDirectoryUriIndex first; for example, index 3 beats index 1. The
        /// same instance is never higher than itself.
        /// </summary>
        internal bool IsOfHigherPriorityThan(CanonicalGlyphTypeface other)
        {
            if (other == this)
            {
                return false;
            }

            int myDifference = this.fontDirectoryUriIndex - other.fontDirectoryUriIndex;

            if (myDifference > 0)
            {
                return true;
            }

            if (myDifference < 0)
            {
                return false;
            }

            // Equal indexes defer to the fonts' own ordering.
            return this.font.IsOfHigherPriorityThan(other.font);
        }

        #region General

        public override string ToString()
        {
            // Extends the base description with the Win32 family, styles and simulation state.
            return base.ToString() + string.Format(", Win32FontFamily: {0}" +
                ", Win32Styles: {1}, StyleSimulations: {2}, IsWin32Simulated: {3}",
              this.Win32FontFamily, this.Win32Styles, this.Id.StyleSimulations, this.IsWin32Simulated);
        }

        #endregion

        #endregion

        /// <summary>
        /// Adds at most one bold-simulated face per group, and only when the group has no genuinely
        /// bold face.
        /// </summary>
        internal static void CreateSimulatedBoldFaces(IEnumerable<CanonicalGlyphTypeface> faces,
            ICollection<CanonicalGlyphTypeface> simulatedFaces)
        {
            IEnumerable<IGrouping<TypefaceAxes, CanonicalGlyphTypeface>> grouping =
                faces.GroupBy(face => { var result = face.Axes; return new TypefaceAxes(result.Style, FontWeights.Normal, result.Stretch); });

            foreach (var familyFaces in grouping)
            {
                int boldFaceOpenType = 0;
                CanonicalGlyphTypeface? regularBoldFace = null;
                foreach (CanonicalGlyphTypeface face in familyFaces)
                {
                    int faceOpenType = face.Axes.Weight.ToOpenTypeWeight();
                    // Strict comparison keeps the first face among equals. A weight of 0 or below
                    // is never picked, so a non-null face is always chosen whenever the range
                    // check below passes.
                    if (faceOpenType > boldFaceOpenType)
                    {
                        boldFaceOpenType = faceOpenType;
                        regularBoldFace = face;
                    }
                }

                // Simulation happens only when the heaviest face weighs between 350 and 550.
                // Weights 400 and 700 give 700, so nothing is added. A lone 400 face gains a
                // simulated bold copy.
                if (boldFaceOpenType >= 350 && boldFaceOpenType <= 550)
                {
                    simulatedFaces.Add(new CanonicalGlyphTypeface(
                        new GlyphTypefaceIdentifier(regularBoldFace!.Id.FontUri,
                            regularBoldFace.Id.StyleSimulations | StyleSimulations.BoldSimulation),
                        regularBoldFace.fontDirectoryUriIndex, regularBoldFace.font,
                        regularBoldFace.fontAdjustedData.ToSimulatedBold(),
                        false
                        ));
                }
            }
        }

        /// <summary>
        /// Adds at most one oblique-simulated face per group, derived from an upright face, and
        /// only when the group has no Oblique face.
        /// </summary>
        internal static void CreateSimulatedObliqueFaces(IEnumerable<CanonicalGlyphTypeface> faces,
            ICollection<CanonicalGlyphTypeface> simulatedFaces)
        {
            IEnumerable<IGrouping<TypefaceAxes, CanonicalGlyphTypeface>> grouping = faces.GroupBy(
                face => { var result = face.Axes; return new TypefaceAxes(FontStyles.Normal, result.Weight, result.Stretch); });

            foreach (var familyFaces in grouping)
            {
                CanonicalGlyphTypeface? regularFace = null;

                CanonicalGlyphTypeface? obliqueFace = null;

                foreach (CanonicalGlyphTypeface face in familyFaces)
                {
                    FontStyle faceStyle = face.Axes.Style;
                    // Only the Oblique style blocks simulation. An Italic face neither blocks it
                    // nor serves as its source.
                    if (faceStyle == FontStyles.Oblique)
                    {
                        obliqueFace = face;

                        break;
                    }

                    if (faceStyle == FontStyles.Normal)
                    {
                        // When several upright faces share a group, the last one seen before any
                        // Oblique face is used.
                        regularFace = face;

                        if (obliqueFace != null)
                        {
                            break;
                        }
                    }
                }

                // The new face keeps the source's existing simulations and adds ItalicSimulation
                // to them. Its FontFamily stays null until it is set.
                if (obliqueFace == null && regularFace != null)
                {
                    simulatedFaces.Add(new CanonicalGlyphTypeface(
                        new GlyphTypefaceIdentifier(regularFace.Id.FontUri,
                            regularFace.Id.StyleSimulations | StyleSimulations.ItalicSimulation),
                        regularFace.fontDirectoryUriIndex, regularFace.font,
                        regularFace.fontAdjustedData.ToSimulatedOblique(),
                        false
                        ));
                }
            }
        }

        /// <summary>
        /// Unlike the group factories, this marks the result as Win32-simulated and copies the
        /// source's FontFamily, while Win32FontFamily stays null.
        /// </summary>
        internal static CanonicalGlyphTypeface CreateSimulatedWin32BoldFace(CanonicalGlyphTypeface face)
        {
            var result = new CanonicalGlyphTypeface(
                new GlyphTypefaceIdentifier(face.Id.FontUri,
                    face.Id.StyleSimulations | StyleSimulations.BoldSimulation),
                face.fontDirectoryUriIndex, face.font,
                face.fontAdjustedData.ToSimulatedWin32Bold(),
                true);

            result.SetFontFamily(face.FontFamily);

            return result;
        }

        /// <summary>
        /// Mirrors CreateSimulatedWin32BoldFace, using italic simulation and Win32-oblique adjusted
        /// data.
        /// </summary>
        internal static CanonicalGlyphTypeface CreateSimulatedWin32ItalicFace(CanonicalGlyphTypeface face)
        {
            var result = new CanonicalGlyphTypeface(
                new GlyphTypefaceIdentifier(face.Id.FontUri,
                    face.Id.StyleSimulations | StyleSimulations.ItalicSimulation),
                face.fontDirectoryUriIndex, face.font,
                face.fontAdjustedData.ToSimulatedWin32Oblique(),
                true);

            result.SetFontFamily(face.FontFamily);

            return result;
        }

        #region Internal

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFontInfo PdfFontInfo => this.font.PdfFontInfo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FontDescriptor FontDescriptor => this.font.FontDescriptor;

        #endregion

        #region IEquatable

        /// <summary>
        /// Uses the base class's EqualsCore for equality against any IGlyphTypeface.
        /// </summary>
        bool IEquatable<IGlyphTypeface>.Equals(IGlyphTypeface? other)
        {
            return this.EqualsCore(other);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        GlyphTypefaceIdentifier IGlyphTypeface._id => this.Id;

        /// <summary>
        /// A canonical face is its own canonical form. Replacing it throws
        /// InvalidOperationException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        CanonicalGlyphTypeface IGlyphTypeface._canonical
        {
            get => this;
            set => throw new InvalidOperationException();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IGlyphTypeface.IsCanonical => true;

        #endregion
    }
}
