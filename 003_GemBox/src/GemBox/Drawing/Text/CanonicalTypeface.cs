/*
 * Base class for canonical typefaces, both glyph and composite. Equality, hashing and ToString all
 * go through TypefaceExtensions, and the explicit ITypeface members report the object as its own
 * canonical form, so those members cannot be reassigned. GetWpf lazily builds a WPF Typeface from
 * the family and axes and caches it until ResetWpf clears it.
 */
using GemBox.Drawing.Text.Fonts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Media;

namespace GemBox.Drawing.Text
{
    internal abstract class CanonicalTypeface : ITypeface, IEquatable<ITypeface>, IEquatable<CanonicalTypeface>, IComparable<TypefaceAxes>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // NOTE: Ignore non-thread-safe access because it's not crucial for the outcome.
        private Typeface wpf;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected abstract CanonicalFontFamily FontFamilyCore { get; }

        public abstract bool IsComposite { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual int FontDirectoryUriIndex => FontFamily.FontDirectoryUriIndex;

        public CanonicalFontFamily FontFamily => FontFamilyCore;

        public virtual bool IsBoldSimulated => false;

        public virtual bool IsObliqueSimulated => false;

        internal abstract void SetFontFamily(CanonicalFontFamily value);

        public virtual string DeviceFontName { get => null; set => throw new NotSupportedException("The object is marked 'Read Only'."); }

        public abstract TypefaceAxes Axes { get; set; }

        public virtual CharacterMetricsDictionary DeviceFontCharacterMetrics => CharacterMetricsDictionary.Empty;

        public virtual ushort EmbeddingRightsOpenType => 0;

        /// <summary>
        /// Built from AdjustedFaceNames, sorted by language, with the first entry moved to the end.
        /// </summary>
        public LanguageSpecificStringDictionary AdjustedFaceNamesForTypeface => new LanguageSpecificStringDictionary(LocalizedStringsHelper.SortLanguages(AdjustedFaceNames), moveFirstToLast: true);

        /// <summary>
        /// Always holds a single en-US entry derived only from the axes.
        /// </summary>
        public IDictionary<Language, string> AdjustedFaceNamesForFamilyTypeface => new Dictionary<Language, string>() { { Language.EnglishUnitedStates, AdjustedFaceNameForFamilyTypeface } };

        internal abstract IEnumerable<KeyValuePair<CultureInfo, string>> AdjustedFaceNames { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected string AdjustedFaceNameForFamilyTypeface
        {
            // Only style, weight and stretch go into the name; the remaining parts are passed as
            // null.
            get { return GlyphFontAdjustedData.ConstructFaceName(Axes.Style, Axes.Weight, Axes.Stretch, null, null, null, null); }
        }

        public abstract double Baseline { get; }

        internal abstract double BaselineWithHalfLineGap { get; }

        public abstract double LineSpacing { get; }

        public abstract double CapsHeight { get; set; }

        public abstract double XHeight { get; set; }

        public abstract double UnderlinePosition { get; set; }

        public abstract double UnderlineThickness { get; set; }

        public abstract double StrikethroughPosition { get; set; }

        public abstract double StrikethroughThickness { get; set; }

        public int CompareTo(TypefaceAxes other) => Axes.CompareTo(other);

        public bool Equals(CanonicalTypeface other) => TypefaceExtensions.EqualsCore(this, other);
        /// <summary>
        /// Sealed so that every subclass keeps Equals and GetHashCode consistent with
        /// TypefaceExtensions.
        /// </summary>
        public sealed override bool Equals(object obj) => obj is CanonicalTypeface other && TypefaceExtensions.EqualsCore(this, other);
        public sealed override int GetHashCode() => TypefaceExtensions.GetHashCodeCore(this);
        public override string ToString() => TypefaceExtensions.ToStringCore(this);

        internal CanonicalTypeface Clone() => CloneCore();

        bool IEquatable<ITypeface>.Equals(ITypeface other) => TypefaceExtensions.EqualsCore(this, other);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IFontFamily ITypeface.FontFamily => FontFamily;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IFontFamily ITypeface.FallbackFontFamily => null;
        /// <summary>
        /// A canonical typeface is its own canonical value, so reading returns this and writing
        /// throws.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        CanonicalTypeface ITypeface._canonical { get => this; set => throw new InvalidOperationException(); }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ITypeface._canonicalIsNull { get => false; set => throw new InvalidOperationException(); }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ITypeface.IsCanonical => true;

        protected abstract CanonicalTypeface CloneCore();

        /// <summary>
        /// With a provider, a non-composite typeface whose font URI is a pack font URI gets the
        /// provider's typeface, which is returned without being stored in wpf. In every other case
        /// a Typeface is built from the family's WPF form at FontDirectoryUriIndex, the cast axes
        /// and the default fallback family, then cached.
        /// </summary>
        internal Typeface GetWpf(IWpfFontPackageProvider fontPackageProvider = null)
        {
            if (wpf == null)
            {
                if (fontPackageProvider != null && !IsComposite)
                {
                    var glyphTypefaceId = ((CanonicalGlyphTypeface)this).Id;

                    // NOTE: PackFontUri shouldn't use font package because that font package is already retrieved with Find/GetTypeface methods.
                    if (glyphTypefaceId.FontUri is PackFontUri packFontUri)
                        return fontPackageProvider.FontPackage.GetTypeface(packFontUri, glyphTypefaceId.StyleSimulations);
                }

                var typefaceAxes = Axes;

                wpf = new Typeface(FontFamily.GetWpf(FontDirectoryUriIndex), (System.Windows.FontStyle)typefaceAxes.Style, (System.Windows.FontWeight)typefaceAxes.Weight, (System.Windows.FontStretch)typefaceAxes.Stretch, CanonicalFonts.DefaultFallbackFontFamily?.GetWpf());
            }

            return wpf;
        }

        /// <summary>
        /// Clears the cached WPF typeface so that the next GetWpf call builds it again.
        /// </summary>
        internal void ResetWpf() => wpf = null;
    }
}
