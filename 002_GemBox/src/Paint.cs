/// <summary>
/// Immutable value that records how a glyph is drawn: naming, style, metrics and the font handle,
/// captured once from an annotation entry and a font handle. Equality and hashing cover the same
/// set of fields. The two names are compared ignoring case, and the handle is compared only by its
/// variant and decoration.
/// </summary>
internal readonly struct Paint : System.IEquatable<Paint>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly string fontName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly string localizedName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly ColorSource weight;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly FontStretch stretch;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly FontStyle3 metrics;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly ushort glyphIndex;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly CodePoint alignment;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly float size;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly float lineHeight;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly BaselineKind source;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly FontHandle handle;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly bool isBold;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly bool isItalic;

        internal Paint(AnnotationEntry entry, FontHandle fontHandle, float fontSize, float lineSpacing, BaselineKind baseline)
        {
            // The family name is upper-cased with the current culture, and a missing name becomes
            // an empty string, so this field is never null.
            fontName = entry.GetFont().GetDescriptor().GetFamilyName()?.ToUpper() ?? string.Empty;
            // The localized name is taken from the face only when the handle has a face and the
            // face supplies one; otherwise it is empty.
            localizedName = fontHandle.GetFace() != null && fontHandle.GetFace().TryGetLocalizedName(out var name) ? name : string.Empty;
            metrics = entry.GetFont().GetDescriptor().GetStyle();
            glyphIndex = entry.GetGlyphIndex();
            size = fontSize;
            lineHeight = lineSpacing;
            stretch = entry.GetStretch();
            // A missing weight becomes the default ColorSource value, so entries without a weight
            // compare like that default.
            weight = entry.GetWeight().GetValueOrDefault();
            handle = fontHandle;
            alignment = entry.GetCodePoint();
            source = baseline;
            // Bold and italic come from the face, not from the descriptor style stored in metrics,
            // and both default to false when the handle has no face.
            isBold = fontHandle.GetFace()?.IsBold() ?? false;
            isItalic = fontHandle.GetFace()?.IsItalic() ?? false;
        }

        public string GetFontName() => fontName;

        public string GetLocalizedName() => localizedName;

        public ColorSource GetWeight() => weight;

        public FontStretch GetStretch() => stretch;

        public FontStyle3 GetMetrics() => metrics;

        public ushort GetGlyphIndex() => glyphIndex;

        public CodePoint GetAlignment() => alignment;

        public float GetSize() => size;

        public float GetLineHeight() => lineHeight;

        public BaselineKind GetSource() => source;

        public FontHandle GetHandle() => handle;

        internal bool IsBold() => isBold;

        internal bool IsItalic() => isItalic;

        /// <summary>
        /// Both operators defer to Equals(Paint), so they follow its field rules.
        /// </summary>
        public static bool operator ==(Paint left, Paint right) => left.Equals(right);

        public static bool operator !=(Paint left, Paint right) => !left.Equals(right);

        /// <summary>
        /// Size and line height are floats and must match exactly. Weights are compared through
        /// Matches, and the two names ignoring case. The code point held in alignment is not part
        /// of the comparison.
        /// </summary>
        public bool Equals(Paint other)
        {
            return other.GetSize() == GetSize()
                && other.GetMetrics() == GetMetrics()
                && other.GetLineHeight() == GetLineHeight()
                && other.GetGlyphIndex() == GetGlyphIndex()
                && other.GetStretch() == GetStretch()
                && other.GetHandle().GetVariant() == GetHandle().GetVariant()
                && other.GetHandle().GetDecoration() == GetHandle().GetDecoration()
                && other.GetSource() == GetSource()
                && other.GetWeight().Matches(GetWeight())
                && other.IsBold() == IsBold()
                && other.IsItalic() == IsItalic()
                && string.Equals(other.GetLocalizedName(), GetLocalizedName(), System.StringComparison.OrdinalIgnoreCase)
                && string.Equals(other.GetFontName(), GetFontName(), System.StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj) => obj is Paint other && Equals(other);

        /// <summary>
        /// HashCode.Combine accepts at most eight values, so the thirteen fields are hashed in two
        /// groups of five and eight, and the two results are combined. These are the same thirteen
        /// fields that Equals compares.
        /// </summary>
        public override int GetHashCode() => System.HashCode.Combine(System.HashCode.Combine(GetFontName(), GetSize(), GetGlyphIndex(), GetStretch(), GetWeight()), System.HashCode.Combine(GetLocalizedName(), GetMetrics(), GetLineHeight(), GetHandle().GetVariant(), GetHandle().GetDecoration(), GetSource(), IsBold(), IsItalic()));
    }
