/// <summary>
/// Holds the formatting of one text run (font family, size, a ColorSpec culture, a foreground
/// entry, typography and two LineStyle values) and turns it into WPF TextRunProperties for the text
/// formatter. Values change only through the constructor, Update or the Change methods. Every
/// setter except the two LineStyle ones drops the cached RunProperties, and CreateRunProperties
/// rebuilds it lazily for a given FormatContext and pixelsPerDip. The nested TypographyFeatures
/// answers WPF's typography queries by looking up OpenType feature values in the FontStyle.
/// RunProperties is the fixed snapshot handed to WPF.
/// </summary>
internal sealed class TextRunStyle : System.IEquatable<TextRunStyle> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontFamily2 fontFamily;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double fontSize;
    /// <summary>
    /// Its tda() result becomes the run's CultureInfo. Equals, IsCompatibleWith and ChangeCulture
    /// compare this field by reference only.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ColorSpec culture;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PaletteEntry foreground;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontStyle typography;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private LineStyle textDecorations;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private LineStyle textEffects;
    /// <summary>
    /// The cached WPF properties built by CreateRunProperties. Null means they must be rebuilt, and
    /// every setter except the two LineStyle ones sets this back to null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextRunStyle.RunProperties runProperties;
    /// <summary>
    /// The context the cache was built for. A context that is not object.Equals to this one forces
    /// a rebuild.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FormatContext runPropertiesContext;
    /// <summary>
    /// Leaves every value at its default; Update can fill them later.
    /// </summary>
    internal TextRunStyle() {
    }
    /// <summary>
    /// Goes through the setters rather than the fields, in the same order as Update, so a value is
    /// stored the same way whichever path sets it.
    /// </summary>
    internal TextRunStyle(FontFamily2 fontFamily, double fontSize, ColorSpec culture, PaletteEntry foreground, FontStyle typography, LineStyle textDecorations, LineStyle textEffects) {
        SetFontFamily(fontFamily);
        SetFontSize(fontSize);
        SetCulture(culture);
        SetForeground(foreground);
        SetTypography(typography);
        SetTextDecorations(textDecorations);
        SetTextEffects(textEffects);
    }
    public FontFamily2 GetFontFamily() {
        return fontFamily;
    }
    /// <summary>
    /// Clearing runProperties makes the next CreateRunProperties call rebuild with the new family.
    /// The size, culture, foreground and typography setters do the same.
    /// </summary>
    private void SetFontFamily(FontFamily2 value) {
        fontFamily = value;
        runProperties = null;
    }
    public double GetFontSize() {
        return fontSize;
    }
    private void SetFontSize(double value) {
        fontSize = value;
        runProperties = null;
    }
    public ColorSpec GetCulture() {
        return culture;
    }
    private void SetCulture(ColorSpec value) {
        culture = value;
        runProperties = null;
    }
    public PaletteEntry GetForeground() {
        return foreground;
    }
    private void SetForeground(PaletteEntry value) {
        foreground = value;
        runProperties = null;
    }
    public FontStyle GetTypography() {
        return typography;
    }
    private void SetTypography(FontStyle value) {
        typography = value;
        runProperties = null;
    }
    public LineStyle GetTextDecorations() {
        return textDecorations;
    }
    /// <summary>
    /// Unlike the other setters, this keeps runProperties. RunProperties reports null decorations
    /// and effects, so the cache does not depend on this value; SetTextEffects works the same way.
    /// </summary>
    private void SetTextDecorations(LineStyle value) {
        textDecorations = value;
    }
    public LineStyle GetTextEffects() {
        return textEffects;
    }
    private void SetTextEffects(LineStyle value) {
        textEffects = value;
    }
    /// <summary>
    /// Overwrites all seven values without comparing them, so it reports nothing and clears the
    /// cache even when every value is the same as before.
    /// </summary>
    internal void Update(FontFamily2 fontFamily, double fontSize, ColorSpec culture, PaletteEntry foreground, FontStyle typography, LineStyle textDecorations, LineStyle textEffects) {
        SetFontFamily(fontFamily);
        SetFontSize(fontSize);
        SetCulture(culture);
        SetForeground(foreground);
        SetTypography(typography);
        SetTextDecorations(textDecorations);
        SetTextEffects(textEffects);
    }
    /// <summary>
    /// Each Change method stores the value only when it differs and returns whether it did, so
    /// callers can tell a real change from a no-op. Here a null current family always counts as a
    /// change; otherwise FontFamily2.Equals decides.
    /// </summary>
    internal bool ChangeFontFamily(FontFamily2 value) {
        if (GetFontFamily() == null || !GetFontFamily().Equals(value)) {
            SetFontFamily(value);
            return true;
        }
        return false;
    }
    /// <summary>
    /// This is an exact double comparison, so 12 and 12.0000001 differ and trigger a rebuild. A NaN
    /// size never equals itself, so setting NaN always reports a change.
    /// </summary>
    internal bool ChangeFontSize(double value) {
        if (GetFontSize() != value) {
            SetFontSize(value);
            return true;
        }
        return false;
    }
    /// <summary>
    /// This is a reference comparison, so a distinct ColorSpec instance with the same content still
    /// counts as a change and drops the cache.
    /// </summary>
    internal bool ChangeCulture(ColorSpec value) {
        if ((object)GetCulture() != (object)value) {
            SetCulture(value);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Uses whatever != operator PaletteEntry defines; the same operator decides foreground
    /// equality in Equals and IsCompatibleWith.
    /// </summary>
    internal bool ChangeForeground(PaletteEntry value) {
        if (GetForeground() != value) {
            SetForeground(value);
            return true;
        }
        return false;
    }
    internal bool ChangeTypography(FontStyle value) {
        if (GetTypography() != value) {
            SetTypography(value);
            return true;
        }
        return false;
    }
    internal bool ChangeTextDecorations(LineStyle value) {
        // Decorations are compared through LineStyle.wbh, the same test Equals uses. A change here
        // leaves the cached run properties in place.
        if (!LineStyle.wbh(GetTextDecorations(), value)) {
            SetTextDecorations(value);
            return true;
        }
        return false;
    }
    internal bool ChangeTextEffects(LineStyle value) {
        // Same pattern as ChangeTextDecorations, applied to the effects value.
        if (!LineStyle.wbh(GetTextEffects(), value)) {
            SetTextEffects(value);
            return true;
        }
        return false;
    }
    public override bool Equals(object obj) {
        TextRunStyle other = obj as TextRunStyle;
        return other != null && Equals(other);
    }
    /// <summary>
    /// Compares all seven values: culture by reference, foreground and typography by their ==
    /// operators, and the LineStyle pair through wbh. These are the same fields that GetHashCode
    /// mixes in.
    /// </summary>
    public bool Equals(TextRunStyle other) {
        return GetFontFamily().Equals(other.GetFontFamily()) && GetFontSize() == other.GetFontSize() && (object)GetCulture() == (object)other.GetCulture() && GetForeground() == other.GetForeground() && GetTypography() == other.GetTypography() && LineStyle.wbh(GetTextDecorations(), other.GetTextDecorations()) && LineStyle.wbh(GetTextEffects(), other.GetTextEffects());
    }
    public override int GetHashCode() {
        // Folds each value into the running hash by passing the hash through acww and adding the
        // next value's hash code, then finishes the result with acwx.
        int hash = GetFontFamily().GetHashCode();
        hash = HashCombiner.acww(hash) + GetFontSize().GetHashCode();
        hash = HashCombiner.acww(hash) + GetCulture().GetHashCode();
        hash = HashCombiner.acww(hash) + GetForeground().GetHashCode();
        hash = HashCombiner.acww(hash) + GetTypography().GetHashCode();
        // A null decoration or effect adds nothing and is skipped instead of being hashed, so the
        // chain has five to seven steps.
        if (GetTextDecorations() != null) {
            hash = HashCombiner.acww(hash) + GetTextDecorations().GetHashCode();
        }
        if (GetTextEffects() != null) {
            hash = HashCombiner.acww(hash) + GetTextEffects().GetHashCode();
        }
        return HashCombiner.acwx(hash);
    }
    /// <summary>
    /// Compares only the values that feed CreateRunProperties: size, culture, family, foreground
    /// and, unless ignoreTypography is set, typography. Decorations and effects may differ between
    /// compatible styles.
    /// </summary>
    internal bool IsCompatibleWith(TextRunStyle other, bool ignoreTypography) {
        return GetFontSize() == other.GetFontSize() && (object)GetCulture() == (object)other.GetCulture() && GetFontFamily().Equals(other.GetFontFamily()) && GetForeground() == other.GetForeground() && (ignoreTypography || GetTypography() == other.GetTypography());
    }
    /// <summary>
    /// The result is cached until a formatting value, the context or pixelsPerDip changes.
    /// </summary>
    public System.Windows.Media.TextFormatting.TextRunProperties CreateRunProperties(FormatContext context, double pixelsPerDip) {
        // Rebuilds when there is no cache, when the context differs, or when a real pixelsPerDip
        // differs from the cached one. A NaN pixelsPerDip skips that last test and reuses whatever
        // DPI the cache holds.
        if ((object)runProperties == null || !object.Equals(runPropertiesContext, context) || (!double.IsNaN(pixelsPerDip) && runProperties.PixelsPerDip != pixelsPerDip)) {
            // The context is stored with the new cache so that the next call compares against the
            // context this cache was built for.
            runPropertiesContext = context;
            // The typeface comes from the family resolved in this context. A foreground whose
            // sko() is true is painted with the shared Transparent brush; otherwise the
            // PaletteEntry is cast to a Brush.
            runProperties = new TextRunStyle.RunProperties(TypefaceExtensions.CreateTypeface(GetFontFamily(), context), GetFontSize(), GetCulture().tda(), GetForeground().sko() ? System.Windows.Media.Brushes.Transparent : (System.Windows.Media.Brush)GetForeground(), GetTypography(), pixelsPerDip);
        }
        return runProperties;
    }
    /// <summary>
    /// Answers WPF's typography queries from the FontStyle. For each on/off feature, alnh reports
    /// whether the style holds a value for that tag. A held value turns the feature on when it is
    /// non-zero, and an absent value falls back to a per-feature default.
    /// </summary>
    private sealed class TypographyFeatures : System.Windows.Media.TextFormatting.TextRunTypographyProperties {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly FontStyle typography;
        internal TypographyFeatures(FontStyle typography) {
            this.typography = typography;
        }
        /// <summary>
        /// Each table lists the OpenType tags for one WPF enum in the order of that enum's numeric
        /// values. FindEnabledFeature returns a position that is cast straight to the enum, so
        /// reordering a table changes the result. Slot 0 is never searched and stands for the
        /// enum's Normal value.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] variantFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.sups, OpenTypeFeature.subs, OpenTypeFeature.ordn, OpenTypeFeature.sinf, OpenTypeFeature.ruby};
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] capitalFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.c2sc, OpenTypeFeature.smcp, OpenTypeFeature.c2pc, OpenTypeFeature.pcap, OpenTypeFeature.unic, OpenTypeFeature.titl};
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] fractionFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.frac, OpenTypeFeature.afrc};
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] numeralStyleFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.lnum, OpenTypeFeature.onum};
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] numeralAlignmentFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.pnum, OpenTypeFeature.tnum};
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] eastAsianWidthFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.pwid, OpenTypeFeature.fwid, OpenTypeFeature.hwid, OpenTypeFeature.twid, OpenTypeFeature.qwid};
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly OpenTypeFeature[] eastAsianLanguageFeatures = new OpenTypeFeature[]{default(OpenTypeFeature), OpenTypeFeature.jp78, OpenTypeFeature.jp83, OpenTypeFeature.jp90, OpenTypeFeature.jp04, OpenTypeFeature.hojo, OpenTypeFeature.nlck, OpenTypeFeature.smpl, OpenTypeFeature.trad, OpenTypeFeature.tnam};
        /// <summary>
        /// Standard ligatures default to on when the style holds no liga value, as clig, calt and
        /// kern do below. Every other switch defaults to off.
        /// </summary>
        public override bool StandardLigatures {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.liga, out value)) {
                    return true;
                }
                // A stored 0 turns the feature off explicitly and overrides the on default.
                return value != 0u;
            }
        }
        public override bool ContextualLigatures {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.clig, out value)) {
                    return true;
                }
                return value != 0u;
            }
        }
        /// <summary>
        /// Stays off unless the style holds a non-zero dlig value.
        /// </summary>
        public override bool DiscretionaryLigatures {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.dlig, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool HistoricalLigatures {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.hlig, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool CaseSensitiveForms {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.@case, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        /// <summary>
        /// Contextual alternates are on unless the style holds calt with the value 0.
        /// </summary>
        public override bool ContextualAlternates {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.calt, out value)) {
                    return true;
                }
                return value != 0u;
            }
        }
        public override bool HistoricalForms {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.hist, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        /// <summary>
        /// Kerning is on unless the style holds kern with the value 0.
        /// </summary>
        public override bool Kerning {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.kern, out value)) {
                    return true;
                }
                return value != 0u;
            }
        }
        public override bool CapitalSpacing {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.cpsp, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        /// <summary>
        /// Stylistic sets 1 to 20 each read their own ss tag and are off when the style holds no
        /// value for it.
        /// </summary>
        public override bool StylisticSet1 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss01, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet2 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss02, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet3 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss03, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet4 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss04, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet5 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss05, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet6 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss06, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet7 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss07, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet8 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss08, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet9 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss09, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet10 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss10, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet11 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss11, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet12 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss12, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet13 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss13, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet14 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss14, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet15 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss15, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet16 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss16, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet17 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss17, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet18 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss18, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet19 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss19, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool StylisticSet20 {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.ss20, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        /// <summary>
        /// Slashed zero, mathematical Greek and expert forms follow the same rule: off unless their
        /// tag holds a non-zero value.
        /// </summary>
        public override bool SlashedZero {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.zero, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool MathematicalGreek {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.mgrk, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        public override bool EastAsianExpertForms {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.expt, out value)) {
                    return false;
                }
                return value != 0u;
            }
        }
        /// <summary>
        /// Returns the first enabled tag's position. For example, sups at 0 and subs at 1 gives
        /// index 2, Subscript, because the zero sups value does not count as enabled.
        /// </summary>
        public override System.Windows.FontVariants Variants {
            get {
                return (System.Windows.FontVariants)FindEnabledFeature(variantFeatures);
            }
        }
        /// <summary>
        /// AllSmallCaps (1) needs smcp as well as c2sc, and AllPetiteCaps (3) needs pcap as well as
        /// c2pc. Without the partner tag, the result drops to 0 instead of moving on to later tags.
        /// </summary>
        public override System.Windows.FontCapitals Capitals {
            get {
                int index = FindEnabledFeature(capitalFeatures);
                uint value;
                switch (index) {
                case 1:
                    // The search stops at the lowest enabled position. So reaching 1 with smcp off
                    // returns Normal, even if pcap or a later tag is enabled.
                    if (!typography.alnh(OpenTypeFeature.smcp, out value) || value == 0u) {
                        index = 0;
                    }
                    break;
                case 3:
                    // Reaching 3 means c2sc and smcp were both off. pcap must also be on here, or
                    // the result is Normal.
                    if (!typography.alnh(OpenTypeFeature.pcap, out value) || value == 0u) {
                        index = 0;
                    }
                    break;
                }
                return (System.Windows.FontCapitals)index;
            }
        }
        public override System.Windows.FontFraction Fraction {
            get {
                return (System.Windows.FontFraction)FindEnabledFeature(fractionFeatures);
            }
        }
        public override System.Windows.FontNumeralStyle NumeralStyle {
            get {
                return (System.Windows.FontNumeralStyle)FindEnabledFeature(numeralStyleFeatures);
            }
        }
        public override System.Windows.FontNumeralAlignment NumeralAlignment {
            get {
                return (System.Windows.FontNumeralAlignment)FindEnabledFeature(numeralAlignmentFeatures);
            }
        }
        /// <summary>
        /// Proportional (1) also needs palt, and Half (3) also needs halt. For example, hwid on
        /// with halt absent gives 0, Normal.
        /// </summary>
        public override System.Windows.FontEastAsianWidths EastAsianWidths {
            get {
                int index = FindEnabledFeature(eastAsianWidthFeatures);
                uint value;
                switch (index) {
                case 1:
                    if (!typography.alnh(OpenTypeFeature.palt, out value) || value == 0u) {
                        index = 0;
                    }
                    break;
                case 3:
                    if (!typography.alnh(OpenTypeFeature.halt, out value) || value == 0u) {
                        index = 0;
                    }
                    break;
                }
                return (System.Windows.FontEastAsianWidths)index;
            }
        }
        /// <summary>
        /// Language forms map jp78 through tnam to positions 1 to 9, and the first enabled tag
        /// wins.
        /// </summary>
        public override System.Windows.FontEastAsianLanguage EastAsianLanguage {
            get {
                return (System.Windows.FontEastAsianLanguage)FindEnabledFeature(eastAsianLanguageFeatures);
            }
        }
        /// <summary>
        /// Swash and alternate counts return the stored value itself as an int, or 0 when none is
        /// held. A uint above int.MaxValue wraps to a negative number in the unchecked cast.
        /// </summary>
        public override int StandardSwashes {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.swsh, out value)) {
                    return 0;
                }
                return (int)value;
            }
        }
        public override int ContextualSwashes {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.cswh, out value)) {
                    return 0;
                }
                return (int)value;
            }
        }
        public override int StylisticAlternates {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.salt, out value)) {
                    return 0;
                }
                return (int)value;
            }
        }
        public override int AnnotationAlternates {
            get {
                uint value;
                if (!typography.alnh(OpenTypeFeature.nalt, out value)) {
                    return 0;
                }
                return (int)value;
            }
        }
        /// <summary>
        /// Scans positions from 1 upward and returns the first whose tag the style holds with a
        /// non-zero value, or 0 when there is none. For example, numeralStyleFeatures with lnum 0
        /// and onum 1 returns 2.
        /// </summary>
        private int FindEnabledFeature(OpenTypeFeature[] features) {
            for (int i = 1; i < features.Length; i++) {
                uint value;
                if (typography.alnh(features[i], out value) && value != 0u) {
                    return i;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// A fixed snapshot handed to WPF. Its values are set only in the constructor, so TextRunStyle
    /// builds a new instance rather than updating this one when a value changes.
    /// </summary>
    private sealed class RunProperties : System.Windows.Media.TextFormatting.TextRunProperties {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Windows.Media.Typeface typeface;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double fontSize;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Globalization.CultureInfo culture;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Windows.Media.Brush foreground;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Windows.Media.TextFormatting.TextRunTypographyProperties typography;
        internal RunProperties(System.Windows.Media.Typeface typeface, double fontSize, System.Globalization.CultureInfo culture, System.Windows.Media.Brush foreground, FontStyle typographyStyle, double pixelsPerDip) {
            this.typeface = typeface;
            this.fontSize = fontSize;
            this.culture = culture;
            this.foreground = foreground;
            // Builds the typography wrapper only when alnf() is above zero; otherwise
            // TypographyProperties is null.
            typography = typographyStyle.alnf() > 0 ? new TextRunStyle.TypographyFeatures(typographyStyle) : null;
            // A NaN pixelsPerDip leaves the base PixelsPerDip at its own default, and
            // CreateRunProperties later compares against whatever value is stored.
            if (!double.IsNaN(pixelsPerDip)) {
                base.PixelsPerDip = pixelsPerDip;
            }
        }
        public override System.Windows.Media.Typeface Typeface {
            get {
                return typeface;
            }
        }
        public override double FontRenderingEmSize {
            get {
                return fontSize;
            }
        }
        /// <summary>
        /// The hinting size is fixed at 12 whatever the rendering size is.
        /// </summary>
        public override double FontHintingEmSize {
            get {
                return 12d;
            }
        }
        public override System.Globalization.CultureInfo CultureInfo {
            get {
                return culture;
            }
        }
        public override System.Windows.Media.Brush ForegroundBrush {
            get {
                return foreground;
            }
        }
        /// <summary>
        /// Background, decorations and effects are always null here. That is why the LineStyle
        /// values never reach WPF through these properties and why their setters keep the cache.
        /// </summary>
        public override System.Windows.Media.Brush BackgroundBrush {
            get {
                return null;
            }
        }
        public override System.Windows.TextDecorationCollection TextDecorations {
            get {
                return null;
            }
        }
        public override System.Windows.Media.TextEffectCollection TextEffects {
            get {
                return null;
            }
        }
        public override System.Windows.Media.TextFormatting.TextRunTypographyProperties TypographyProperties {
            get {
                return typography;
            }
        }
    }
}
