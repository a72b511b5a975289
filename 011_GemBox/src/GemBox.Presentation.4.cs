/// <summary>
/// Describes how a run of text is formatted (font, size, culture, foreground, typography features,
/// decorations and effects) and turns that into WPF TextRunProperties for text layout. TextRunStyle
/// stores and compares the values, and builds a StyledTextRunProperties on demand; that object is
/// cached until any setter clears it. The run properties answer typography queries through
/// TypographyFeatures, which reads each OpenType feature from the FontFeatureSet. BooleanValue
/// hands out two shared instances, and TextValue reads and writes a length-prefixed string body.
/// RenderFactory pairs settings with options to create a ScaleKernel, and PresentationExtensions
/// runs a write or print handler while a content source's flag is forced on, then restores it.
/// </summary>
internal sealed class TextRunStyle : System.IEquatable<TextRunStyle> {

    private IFormatState font;
    private double fontSize;
    /// <summary>
    /// Compared by reference in Equals, IsCompatibleWith and UpdateCulture, so two distinct
    /// CultureKey instances never count as the same culture.
    /// </summary>
    private CultureKey culture;
    private BackgroundType foreground;
    private FontFeatureSet typography;
    private Paint decorations;
    private Paint effects;
    /// <summary>
    /// Cached result of CreateRunProperties; null means it must be rebuilt, and every setter resets
    /// it to null.
    /// </summary>
    private TextRunStyle.StyledTextRunProperties runProperties;

    /// <summary>
    /// Leaves every field at its default, so Update must run before Equals, GetHashCode or
    /// CreateRunProperties, which dereference the font, culture and typography.
    /// </summary>
    internal TextRunStyle() {
    }

    /// <summary>
    /// Goes through the setters rather than assigning fields, so the same cache-clearing path is
    /// used as in Update.
    /// </summary>
    internal TextRunStyle(IFormatState a, double p2, CultureKey p3, BackgroundType p4, FontFeatureSet p5, Paint p6, Paint p7) {
        SetFont(a);
        SetFontSize(p2);
        SetCulture(p3);
        SetForeground(p4);
        SetTypography(p5);
        SetDecorations(p6);
        SetEffects(p7);
    }
    
    public IFormatState GetFont() {
        
        return font;
    }
    private void SetFont(IFormatState a) {
        
        font = a;
        // Dropping the cache here makes the next CreateRunProperties reflect the new value;
        // without it the old properties would be returned.
        runProperties = null;
    }

    public double GetFontSize() {
        
        return fontSize;
    }
    private void SetFontSize(double a) {
        
        fontSize = a;
        runProperties = null;
    }
    public CultureKey GetCulture() {
        
        return culture;
    }
    private void SetCulture(CultureKey a) {
        
        culture = a;
        runProperties = null;
    }

    public BackgroundType GetForeground() {
        
        return foreground;
    }
    private void SetForeground(BackgroundType a) {
        
        foreground = a;
        runProperties = null;
    }
    public FontFeatureSet GetTypography() {
        
        return typography;
    }
    private void SetTypography(FontFeatureSet a) {
        
        typography = a;
        runProperties = null;
    }

    public Paint GetDecorations() {
        
        return decorations;
    }
    private void SetDecorations(Paint a) {
        
        decorations = a;
        runProperties = null;
    }
    public Paint GetEffects() {
        
        return effects;
    }
    private void SetEffects(Paint a) {
        
        effects = a;
        runProperties = null;
    }


    
    /// <summary>
    /// Clears the cache even when every argument equals the current value; the Update* methods
    /// below avoid that by comparing first.
    /// </summary>
    internal void Update(IFormatState a, double p2, CultureKey p3, BackgroundType p4, FontFeatureSet p5, Paint p6, Paint p7) {
        SetFont(a);   
        SetFontSize(p2); 
        SetCulture(p3);   
        SetForeground(p4);  
        SetTypography(p5);  
        SetDecorations(p6);  
        SetEffects(p7);  
    }
    
    internal bool UpdateFont(IFormatState a) {
        
        // A null current font always counts as a change, even when the new font is also null, so
        // the method returns true.
        if (GetFont() == null || !GetFont().Equals(a)) {
            SetFont(a);
            return true;
        }

        return false;
    }
    internal bool UpdateFontSize(double a) {
        
        // Exact double comparison: 12.0 to 12.0000001 is a change, and a NaN size never equals
        // itself, so passing NaN always returns true.
        if (GetFontSize() != a) {
            SetFontSize(a);
            return true;
        }

        return false;  
    }
    internal bool UpdateCulture(CultureKey a) {
        
        if ((object)GetCulture() != (object)a) {
            SetCulture(a);
            return true;
        }

        return false;
    }
    internal bool UpdateForeground(BackgroundType a) {
        
        if (GetForeground() != a) {
            SetForeground(a);
            return true;
        }
        
        return false;
    }
    internal bool UpdateTypography(FontFeatureSet a) {
        
        if (GetTypography() != a) {
            SetTypography(a);
            return true;
        }

        return false;
    }
    internal bool UpdateDecorations(Paint a) {
        
        // Uses the same Paint.spn test as Equals, so this returns true exactly when the field
        // would otherwise make Equals fail.
        if (!Paint.spn(GetDecorations(), a)) {
            SetDecorations(a);
            return true;
        }
        
        return false;    
    }
    internal bool UpdateEffects(Paint a) {
        
        if (!Paint.spn(GetEffects(), a)) {
            SetEffects(a);        
            return true;
        }
    
        return false;
    }


    public override bool Equals(object a) {
        
        var b = a as TextRunStyle;
        // The as-cast turns a null or foreign object into false before the typed overload
        // dereferences its argument.
        return b != null && Equals(b);   
    } 
    public bool Equals(TextRunStyle a) {
        
        // Expects a non-null argument and a non-null font. Culture is compared by reference and
        // paints through Paint.spn, matching the Update* checks field for field.
        return GetFont().Equals(a.GetFont()) &&
               GetFontSize() == a.GetFontSize() &&
               (object)GetCulture() == (object)a.GetCulture() &&
               GetForeground() == a.GetForeground() &&
               GetTypography() == a.GetTypography() &&
               Paint.spn(GetDecorations(), a.GetDecorations()) &&
               Paint.spn(GetEffects(), a.GetEffects());
    }
    public override int GetHashCode() {
        
        // Each step mixes the running hash with HashMath.MixLinear before adding the next field,
        // so the same values in a different order give a different hash.
        int hash = GetFont().GetHashCode();
        
        hash = HashMath.MixLinear(hash) + GetFontSize().GetHashCode();
        hash = HashMath.MixLinear(hash) + GetCulture().GetHashCode();
        hash = HashMath.MixLinear(hash) + GetForeground().GetHashCode();
        hash = HashMath.MixLinear(hash) + GetTypography().GetHashCode();
        
        // Null decorations or effects are skipped rather than hashed, so a null paint contributes
        // nothing to the result.
        if (GetDecorations() != null)
            hash = HashMath.MixLinear(hash) + GetDecorations().GetHashCode();
        
        if (GetEffects() != null)
            hash = HashMath.MixLinear(hash) + GetEffects().GetHashCode();

        return HashMath.MixModulo(hash);    
    }

    
    /// <summary>
    /// Compares fewer fields than Equals: decorations and effects are ignored, and when p2 is true
    /// typography is ignored as well. Two styles differing only in a stylistic set therefore count
    /// as compatible when p2 is true.
    /// </summary>
    internal bool IsCompatibleWith(TextRunStyle a, bool p2) {
        
        return GetFontSize() == a.GetFontSize() &&   
               (object)GetCulture() == (object)a.GetCulture() &&
               GetFont().Equals(a.GetFont()) &&
               GetForeground() == a.GetForeground() &&
               (p2 || GetTypography() == a.GetTypography());
    }
    
    
    /// <summary>
    /// The run properties are built once and cached until a change through Update or the Update*
    /// methods clears them; the font cache and pixels-per-dip passed on later calls are
    /// ignored while the cache holds.
    /// </summary>
    public System.Windows.Media.TextFormatting.TextRunProperties CreateRunProperties(FontCache p1, double p2) {
        
        // Only the first call's font cache and pixels-per-dip are used. Decorations and effects
        // are not passed in, so they affect equality but not the built properties.
        if (runProperties == null) {
            // When GetForeground().zlc() is true the brush is Brushes.Transparent. Otherwise the
            // foreground is converted through its explicit cast to Brush.
            runProperties = new StyledTextRunProperties(
                EqualityHelper.alwr(GetFont(), p1),   
                GetFontSize(),
                GetCulture().amcq(),
                GetForeground().zlc() ? System.Windows.Media.Brushes.Transparent : (System.Windows.Media.Brush)GetForeground(),
                GetTypography(),  
                p2
            );
        }
        
        return runProperties;
    }


    /// <summary>
    /// Immutable snapshot of one style for the WPF text formatter. Background, decorations and
    /// effects are always reported as null.
    /// </summary>
    private sealed class StyledTextRunProperties : System.Windows.Media.TextFormatting.TextRunProperties {

        private readonly System.Windows.Media.Typeface typeface;
        private readonly double emSize;
        private readonly System.Globalization.CultureInfo cultureInfo;
        private readonly System.Windows.Media.Brush foregroundBrush;
        private readonly System.Windows.Media.TextFormatting.TextRunTypographyProperties typographyProperties;
        
        internal StyledTextRunProperties(System.Windows.Media.Typeface a,
                     double b,
                     System.Globalization.CultureInfo c,
                     System.Windows.Media.Brush d,
                     FontFeatureSet e,
                     double f) {
                
            typeface = a;
            emSize = b;
            cultureInfo = c;
            foregroundBrush = d;
            // Typography properties are supplied only when e.azym() is positive; otherwise null is
            // returned, which leaves the formatter on its own typography defaults.
            typographyProperties = e.azym() > 0 ? new TypographyFeatures(e) : null;

            // A NaN pixels-per-dip leaves the base class's value untouched instead of setting it.
            if (!double.IsNaN(f))
                PixelsPerDip = f;
        }


        public override System.Windows.Media.Typeface Typeface {
            get { return typeface; }
        }
        public override double FontRenderingEmSize {
            get { return emSize; }
        }
        public override double FontHintingEmSize {
            // The hinting size is fixed at 12 whatever the rendering size is.
            get { return 12d; }
        }
        public override System.Globalization.CultureInfo CultureInfo {
            get { return cultureInfo; }
        }
        public override System.Windows.Media.Brush ForegroundBrush {
            get { return foregroundBrush; }
        }
        public override System.Windows.Media.Brush BackgroundBrush {
            get { return null; }
        }
        public override System.Windows.TextDecorationCollection TextDecorations {
            get { return null; }
        }
        public override System.Windows.Media.TextEffectCollection TextEffects {
            get { return null; }
        }
        public override System.Windows.Media.TextFormatting.TextRunTypographyProperties TypographyProperties {
            get { return typographyProperties; }
        }
    }
    
    /// <summary>
    /// Answers WPF typography queries by looking up OpenType features in the FontFeatureSet. A
    /// feature counts as on when features.azyo finds it and its value is nonzero.
    /// </summary>
    private sealed class TypographyFeatures : System.Windows.Media.TextFormatting.TextRunTypographyProperties {

        private readonly FontFeatureSet features;
        
        internal TypographyFeatures(FontFeatureSet a) {
            features = a;
        }


        /// <summary>
        /// Each array's position matches the numeric value of the WPF enum it is cast to, e.g.
        /// index 2 (subs) becomes FontVariants.Subscript. Slot 0 is a placeholder that
        /// FindActiveIndex never queries and that stands for Normal.
        /// </summary>
        private static readonly OpenTypeFeature[] variantFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.sups,
            OpenTypeFeature.subs,
            OpenTypeFeature.ordn,
            OpenTypeFeature.sinf,
            OpenTypeFeature.ruby
        };
        
        private static readonly OpenTypeFeature[] capitalFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.c2sc,
            OpenTypeFeature.smcp,
            OpenTypeFeature.c2pc,
            OpenTypeFeature.pcap,
            OpenTypeFeature.unic,
            OpenTypeFeature.titl
        };
        
        private static readonly OpenTypeFeature[] fractionFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.frac,
            OpenTypeFeature.afrc
        };
        
        private static readonly OpenTypeFeature[] numeralStyleFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.lnum,
            OpenTypeFeature.onum
        };
        
        private static readonly OpenTypeFeature[] numeralAlignmentFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.pnum,
            OpenTypeFeature.tnum
        };
        
        private static readonly OpenTypeFeature[] widthFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.pwid,
            OpenTypeFeature.fwid,
            OpenTypeFeature.hwid,
            OpenTypeFeature.twid,
            OpenTypeFeature.qwid
        };
        
        private static readonly OpenTypeFeature[] languageFeatures = {
            default(OpenTypeFeature),
            OpenTypeFeature.jp78,
            OpenTypeFeature.jp83,
            OpenTypeFeature.jp90,
            OpenTypeFeature.jp04,
            OpenTypeFeature.hojo,
            OpenTypeFeature.nlck,
            OpenTypeFeature.smpl,
            OpenTypeFeature.trad,
            OpenTypeFeature.tnam
        };

        
        public override bool StandardLigatures {
            // Default-on features such as liga, clig, calt and kern are true when absent, and
            // false only when present with value 0.
            get { return !features.azyo(OpenTypeFeature.liga, out var holder) || holder != 0; }
        }
        public override bool ContextualLigatures {
            get { return !features.azyo(OpenTypeFeature.clig, out var holder) || holder != 0; }
        }
        public override bool DiscretionaryLigatures {
            // Default-off features are true only when present with a nonzero value.
            get { return features.azyo(OpenTypeFeature.dlig, out var holder) && holder != 0; }
        }
        public override bool HistoricalLigatures {
            get { return features.azyo(OpenTypeFeature.hlig, out var holder) && holder != 0; }
        }

        public override bool CaseSensitiveForms {
            get { return features.azyo(OpenTypeFeature.@case, out var holder) && holder != 0; }
        }
        
        public override bool ContextualAlternates {
            get { return !features.azyo(OpenTypeFeature.calt, out var holder) || holder != 0; }
        }
        
        public override bool HistoricalForms {
            get { return features.azyo(OpenTypeFeature.hist, out var holder) && holder != 0; }
        }
        
        public override bool Kerning {
            get { return !features.azyo(OpenTypeFeature.kern, out var holder) || holder != 0; }
        }
        
        public override bool CapitalSpacing {
            get { return features.azyo(OpenTypeFeature.cpsp, out var holder) && holder != 0; }
        }
        
        public override bool StylisticSet1 {
            get { return features.azyo(OpenTypeFeature.ss01, out var holder) && holder != 0; }
        }
        public override bool StylisticSet2 {
            get { return features.azyo(OpenTypeFeature.ss02, out var holder) && holder != 0; }
        }
        public override bool StylisticSet3 {
            get { return features.azyo(OpenTypeFeature.ss03, out var holder) && holder != 0; }
        }
        public override bool StylisticSet4 {
            get { return features.azyo(OpenTypeFeature.ss04, out var holder) && holder != 0; }
        }
        public override bool StylisticSet5 {
            get { return features.azyo(OpenTypeFeature.ss05, out var holder) && holder != 0; }
        }
        public override bool StylisticSet6 {
            get { return features.azyo(OpenTypeFeature.ss06, out var holder) && holder != 0; }
        }
        public override bool StylisticSet7 {
            get { return features.azyo(OpenTypeFeature.ss07, out var holder) && holder != 0; }
        }
        public override bool StylisticSet8 {
            get { return features.azyo(OpenTypeFeature.ss08, out var holder) && holder != 0; }
        }
        public override bool StylisticSet9 {
            get { return features.azyo(OpenTypeFeature.ss09, out var holder) && holder != 0; }
        }
        public override bool StylisticSet10 {
            get { return features.azyo(OpenTypeFeature.ss10, out var holder) && holder != 0; }
        }
        public override bool StylisticSet11 {
            get { return features.azyo(OpenTypeFeature.ss11, out var holder) && holder != 0; }
        }
        public override bool StylisticSet12 {
            get { return features.azyo(OpenTypeFeature.ss12, out var holder) && holder != 0; }
        }
        public override bool StylisticSet13 {
            get { return features.azyo(OpenTypeFeature.ss13, out var holder) && holder != 0; }
        }
        public override bool StylisticSet14 {
            get { return features.azyo(OpenTypeFeature.ss14, out var holder) && holder != 0; }
        }
        public override bool StylisticSet15 {
            get { return features.azyo(OpenTypeFeature.ss15, out var holder) && holder != 0; }
        }
        public override bool StylisticSet16 {
            get { return features.azyo(OpenTypeFeature.ss16, out var holder) && holder != 0; }
        }
        public override bool StylisticSet17 {
            get { return features.azyo(OpenTypeFeature.ss17, out var holder) && holder != 0; }
        }
        public override bool StylisticSet18 {
            get { return features.azyo(OpenTypeFeature.ss18, out var holder) && holder != 0; }
        }
        public override bool StylisticSet19 {
            get { return features.azyo(OpenTypeFeature.ss19, out var holder) && holder != 0; }
        }
        public override bool StylisticSet20 {
            get { return features.azyo(OpenTypeFeature.ss20, out var holder) && holder != 0; }
        }

        
        public override bool SlashedZero {
            get { return features.azyo(OpenTypeFeature.zero, out var holder) && holder != 0; }
        }
        
        public override bool MathematicalGreek {
            get { return features.azyo(OpenTypeFeature.mgrk, out var holder) && holder != 0; }
        }
        
        public override bool EastAsianExpertForms {
            get { return features.azyo(OpenTypeFeature.expt, out var holder) && holder != 0; }
        }

        
        public override System.Windows.FontVariants Variants {
            // Casting relies on the array order matching FontVariants, e.g. ordn at index 3 gives
            // FontVariants.Ordinal.
            get { return (System.Windows.FontVariants)FindActiveIndex(variantFeatures); }
        }
        public override System.Windows.FontCapitals Capitals {
            get {
                var type = FindActiveIndex(capitalFeatures);

                // c2sc alone (index 1, AllSmallCaps) and c2pc alone (index 3, AllPetiteCaps) fall
                // back to 0. Example: c2sc=1 with smcp absent gives index 1, the guard fails, and
                // Normal is returned.
                switch (type) {
                    
                    case 1 when !features.azyo(OpenTypeFeature.smcp, out uint holder) || holder == 0:
                        type = 0;
                        break;
                    
                    case 3 when !features.azyo(OpenTypeFeature.pcap, out uint holder) || holder == 0:
                        type = 0;
                        break;
                }

                return (System.Windows.FontCapitals)type;
            }
        }
        public override System.Windows.FontFraction Fraction {
            get { return (System.Windows.FontFraction)FindActiveIndex(fractionFeatures); }
        }
        public override System.Windows.FontNumeralStyle NumeralStyle {
            get { return (System.Windows.FontNumeralStyle)FindActiveIndex(numeralStyleFeatures); }
        }
        public override System.Windows.FontNumeralAlignment NumeralAlignment {
            get { return (System.Windows.FontNumeralAlignment)FindActiveIndex(numeralAlignmentFeatures); }
        }
        public override System.Windows.FontEastAsianWidths EastAsianWidths {
            get {
                // The same pairing as Capitals: pwid at index 1 also needs palt, and hwid at index
                // 3 also needs halt, otherwise the width is Normal.
                var type = FindActiveIndex(widthFeatures);

                switch (type) {
                    
                    case 1 when !features.azyo(OpenTypeFeature.palt, out uint holder) || holder == 0:
                        type = 0;
                        break;
                    
                    case 3 when !features.azyo(OpenTypeFeature.halt, out uint holder) || holder == 0:
                        type = 0;
                        break;
                }

                return (System.Windows.FontEastAsianWidths)type;
            }
        }
        public override System.Windows.FontEastAsianLanguage EastAsianLanguage {
            get { return (System.Windows.FontEastAsianLanguage)FindActiveIndex(languageFeatures); }
        }
        public override int StandardSwashes {
            // An absent swash feature gives 0; otherwise the stored value is cast to int and used
            // as the alternate index.
            get { return !features.azyo(OpenTypeFeature.swsh, out uint holder) ? 0 : (int)holder; }
        }
        public override int ContextualSwashes {
            get { return !features.azyo(OpenTypeFeature.cswh, out uint holder) ? 0 : (int)holder; }
        }
        public override int StylisticAlternates {
            get { return !features.azyo(OpenTypeFeature.salt, out uint holder) ? 0 : (int)holder; }
        }
        public override int AnnotationAlternates {
            get { return !features.azyo(OpenTypeFeature.nalt, out uint holder) ? 0 : (int)holder; }
        }


        /// <summary>
        /// Returns the first index from 1 upward whose feature is on, so when two features of a
        /// group are set, the earlier one in the array wins. It returns 0 when none are on.
        /// </summary>
        private int FindActiveIndex(OpenTypeFeature[] a) {
            
            for (int t = 1; t < a.Length; t++)
                if (features.azyo(a[t], out uint holder) && holder != 0)
                    return t;
            
            return 0;
        }
    }
}

/// <summary>
/// Boolean value object; the private constructor means the only instances are the two static ones.
/// </summary>
internal sealed class BooleanValue : ValueBase {

    private readonly bool value;

    private BooleanValue(bool a) {
        value = a;
    }
    
    /// <summary>
    /// These two shared instances are what all factory methods return, so equal values are also the
    /// same reference.
    /// </summary>
    private static readonly BooleanValue falseValue = new BooleanValue(false);
    private static readonly BooleanValue trueValue = new BooleanValue(true);
    
    public static BooleanValue GetFalse() {
        
        return falseValue;
    }

    public static BooleanValue GetTrue() {
        
        return trueValue;
    }


    public bool GetBoolValue() {
        
        return value;
    }
    
    
    /// <summary>
    /// Reports this value's kind as ValueKind.Boolean.
    /// </summary>
    public override ValueKind __nf4a2788f9aeacdc340dc7741() {
        
        return ValueKind.Boolean;
    }


    internal static BooleanValue FromBool(bool a) {
        
        return !a ? GetFalse() : GetTrue();
    }
    
    internal static BooleanValue FromBool(bool? a) {
        
        // A nullable without a value maps to null rather than to the false instance.
        return !a.HasValue ? null : FromBool(a.Value);
    }
    
    internal static BooleanValue FromBoolOrNull(bool a) {
        
        // False maps to null rather than the false instance, so only true produces an object.
        return !a ? null : GetTrue();
    }
    
    public override bool Equals(object a) {
        
        var b = a as BooleanValue;
        return b != null && IsEqualTo(b); 
    }
    private bool IsEqualTo(BooleanValue a) {
        
        // Guards the private path for callers other than Equals(object), which has already
        // filtered null.
        if ((object)a == null)
            return false;

        return GetBoolValue() == a.GetBoolValue();
    }
    
    public override int GetHashCode() {
        
        // The hash is 1 for true and 0 for false, which agrees with equality on the stored bool.
        return GetBoolValue() ? 1 : 0;
    }
    
    public override string ToString() {
        
        // Returns one of two table strings chosen by the stored value.
        return !GetBoolValue() ? StringTable.bvwc(-1060646218) : StringTable.bvwc(-1060646232);
    }
}

/// <summary>
/// Record holding a single string, created empty, cloned, read or written through the TypedBase
/// hooks.
/// </summary>
internal sealed class TextValue : TypedBase<TextValue> {

    public TextValue() : base(descriptor) { }
    
    /// <summary>
    /// Shared descriptor passed to every instance's base constructor and used by CreateEmpty.
    /// </summary>
    private static readonly FieldDescriptor<ushort>.Descriptor descriptor = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1060855130), 25);

    public string GetText() {
        
        return text;
    }
    public void SetText(string a) {
        
        text = a;
    }

    private string text;


    /// <summary>
    /// Starts from the descriptor's bmtt() value and an empty string, not null, so GetText on a
    /// fresh empty record is never null.
    /// </summary>
    public static TextValue CreateEmpty() {
        
        var a = new TextValue();
        a.__n592ff25a8c100359db146ec6(descriptor.bmtt());
        a.SetText(string.Empty);

        return a;
    }
    /// <summary>
    /// Copy keeps this record's __n4c2562484e7cecb63bc03a2e() value and the same text; sharing the
    /// string is harmless because strings are immutable.
    /// </summary>
    public override TextValue __nf21c58efe01c5c85484fb365() {
        
        var a = new TextValue();
        a.__n592ff25a8c100359db146ec6(__n4c2562484e7cecb63bc03a2e());
        a.SetText(GetText());
        
        return a;
    }
    protected override void __nadb60fb28f991052ba880f57(ExtendedBinaryReader a) {
        
        // The body is a 32-bit length followed by that many units of fixed-length string data.
        uint b = a.ReadUInt32();
        SetText(a.ReadFixedString(b, null, 1));
    }

    /// <summary>
    /// Writes the body through cakg with a trailing 1 that matches the read path's ReadFixedString
    /// argument; the two paths must stay in step.
    /// </summary>
    protected override void WriteBody(RecordWriter a) {
        
        a.cakg(GetText(), null, true, false, 1);
    }
}

/// <summary>
/// Holds render settings and an options value, and hands itself to each renderer it creates.
/// </summary>
internal sealed class RenderFactory : ExpressionArg {

    private readonly RenderSettings source;
    private readonly IValue options;

    public RenderFactory(RenderSettings a, IValue b) {
        options = b;
        source = a;
    }
    

    
    public RenderSettings GetSource() {
        return source;
    }

    public IValue GetOptions() {
        return options;
    }


    /// <summary>
    /// Each call builds a new ScaleKernel for the given context, canvas and rectangle.
    /// </summary>
    public ImageProcessor<TPixel> CreateRenderer<TPixel>(RenderContext2 a, Canvas3<TPixel> b, BoxRect c) where TPixel : unmanaged, IPixel<TPixel> {
        
        return new ScaleKernel<TPixel>(a, this, b, c);
    }
}

internal static partial class PresentationExtensions {
    
    /// <summary>
    /// Runs the write handler, and when c is true first forces the document's content source flag
    /// on through bjnl(true).
    /// </summary>
    public static void InvokeWithPausedRendering(this Document2 a, PresentationExtensions.StreamWriteHandler b, bool c, System.IO.Stream d, bool e) {
    
        // With c false the handler runs directly and no content source is looked up.
        if (!c) {
            b(a, d, e);
            return;
        }
        
        bool f = false;
        bool g = false;
        ContentSource h = null;

        // Assignment inside the condition records whether a source was found, so the finally block
        // restores only what was changed.
        if (g = TryGetContentSource(a, out h)) {
            
            // Saves the current flag so it can be restored after the handler runs; an outer call
            // that already set it keeps its value after a nested one.
            f = h.bjnk();
            h.bjnl(true);
        }
        
        try {
            b(a, d, e);
            
        } finally {
            
            // Runs even when the handler throws, so the flag never stays forced on after an
            // exception.
            if (g)
                h.bjnl(f);
        }
    }
    
    public static ContentSource.guo CreateTextFormatter(this ContentSource a, GemBox.Presentation.RenderingMode b) {
        // No formatted text is passed here. The RenderingMode cast to FormattingMode relies on the
        // two enums sharing numeric values.
        return a.bjng(null, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, (FormattingMode)b);
    }
    public static ContentSource.guo CreateTextFormatter(this ContentSource a, GemBox.Drawing.FormattedText b, GemBox.Presentation.RenderingMode c) {
        return a.bjng(b, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, (FormattingMode)c);
    }

    public static void PrintWithPausedRendering(this Document2 a, PresentationExtensions.PrintHandler b, string c, GemBox.Presentation.PrintOptions d) {
    
        // Same save, set, restore pattern as InvokeWithPausedRendering, gated by d.cdni() instead
        // of a bool argument.
        if (!d.cdni()) {
            b(c, d);
            return;
        }
        
        bool e = false;
        bool f = false;
        ContentSource g = null;

        if (f = TryGetContentSource(a, out g)) {
            
            e = g.bjnk();
            g.bjnl(true);
        }
        
        try {
            b(c, d);
            
        } finally {
            
            if (f)
                g.bjnl(e);
        }
    }

    internal delegate void PrintHandler(string target, GemBox.Presentation.PrintOptions options);

    /// <summary>
    /// The default of true for option applies only to direct callers; InvokeWithPausedRendering
    /// always passes its own value.
    /// </summary>
    internal delegate void StreamWriteHandler(Document2 document, System.IO.Stream stream, bool option = true);
}
