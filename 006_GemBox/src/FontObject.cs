internal abstract partial class FontObject : PdfContentFilter {
    /// <summary>
    /// Each CachedResult field is filled by its Get method the first time HasValue reports false
    /// and returned unchanged after that. Assigning default empties it, which is how
    /// ReleaseFontFile, ResetEncoding and ResetDescriptors force a rebuild.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedResult<StreamSourceBase> encodingCache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedResult<CmapSubtable> fontDictionaryCache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedResult<double> defaultWidthCache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal ContextLink contextLink;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal ContextLink[] contextLinks;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly AccessFlags[] FontSubtypes = new AccessFlags[] { AccessFlags.Type0, AccessFlags.Type1, AccessFlags.MMType1, AccessFlags.Type3, AccessFlags.TrueType };

    /// <summary>
    /// Optional key, read and written as an inheritable value through GetEncodingValue and
    /// SetEncodingValue, so a font dictionary may lack it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor EncodingKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710193), (PdfObjectType2)136, 263, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

    /// <summary>
    /// Required key that SetName writes.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor BaseFontKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710593), PdfObjectType2.Name, 254, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));

    /// <summary>
    /// Set only by the constructor that takes a ModuleInfo. Fonts built through the dictionary-only
    /// constructor leave it null, hence the null-conditional CheckState calls in TryResolve and
    /// ApplyTransform.
    /// </summary>
    private readonly ModuleInfo parentDocument;

    /// <summary>
    /// Created once by GetMetrics and not cleared by any of the reset methods.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontMetrics metrics;

    /// <summary>
    /// Valid only for the CmapTable held in toUnicodeSource; see GetToUnicode.
    /// </summary>
    private CachedResult<LookupBase2> toUnicodeCache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedResult<FontDescriptorInfo> descriptorCache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedResult<LookupBase> cidInfoCache;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CachedResult<CharSet2> fontFileCache;

    internal sealed override DataSource2 Source {
        get {
            return dictionary;
        }
    }

    internal sealed override PdfDictionary GetDictionaryObject() {
        return dictionary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override ColorSample2 GetInheritedValue() {
        return base.GetInheritedValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override void SetInheritedValue(ColorSample2 a) {
        base.SetInheritedValue(a);
        // A non-null value on a font that is already loaded drops the cached value held through
        // the MatcherBase view, so it is recomputed. A null value or an unloaded font leaves that
        // cache alone.
        if (GetInheritedValue().GetValue() != null && IsLoaded()) {
            ((MatcherBase)this).SetCachedValue(null);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract override AccessFlags GetSubtype();

    [System.Runtime.CompilerServices.SpecialName]
    internal abstract override void SetSubtype(AccessFlags p0);

    internal abstract bool IsLoaded();

    internal abstract bool IsStandardFont();

    internal abstract IValueSelector CreateValueSelector();

    private protected abstract FontDescriptorInfo CreateDescriptor();

    private protected abstract LookupBase CreateCidInfo();

    private protected abstract CharSet2 CreateFontFile();

    internal ModuleInfo ParentDocument {
        get {
            return parentDocument;
        }
    }

    internal abstract FontDescriptor5 GetFontDescriptor();

    private protected abstract StreamSourceBase CreateEncoding();

    /// <summary>
    /// Sets the dictionary's Owner to this wrapper right after storing it, so the two refer to each
    /// other.
    /// </summary>
    private protected FontObject(PdfDictionary a) {
        dictionary = a;
        dictionary.Owner = this;
    }

    /// <summary>
    /// Builds a fresh indirect dictionary and seeds fontDictionaryCache with b, so
    /// GetFontDictionary returns b instead of building one from the Encoding entry.
    /// </summary>
    internal FontObject(ModuleInfo a, CmapSubtable b) : this(PdfDictionary.CreateIndirect(0)) {
        parentDocument = a;
        fontDictionaryCache = (CachedResult<CmapSubtable>)b;
    }

    internal FontMetrics GetMetrics() {
        if (metrics == null) {
            metrics = FontMetrics.Create(this, true);
        }
        return metrics;
    }

    public static FontObject Wrap(PdfDictionary a) {
        // Rejects a null dictionary before handing it to CreateFromDictionary.
        ArgumentValidator.NotNull(a, ResourceStrings.GetString(-1864699627));
        return CreateFromDictionary(a);
    }

    internal override void InitializeType() {
        // Stores Font as the base type through SetBaseFontType, which writes the flag value that
        // GetBaseFontType reads.
        SetBaseFontType(AccessFlags.Font);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override AccessFlags GetBaseFontType() {
        return AnnotationExtensions.GetFlagValue((CidSystemInfoBase)this, true, AccessFlags.Font);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override void SetBaseFontType(AccessFlags a) {
        AnnotationExtensions.SetFlagValue((CidSystemInfoBase)this, a, true, AccessFlags.Font);
    }

    internal LookupBase2 GetToUnicode(CmapTable a) {
        CachedResult<LookupBase2> d;
        // A cache hit needs both a stored value and the same CmapTable instance, and the object
        // casts make this a reference comparison. Example: calls with t1, t1, t2, t1 build, reuse,
        // rebuild for t2 and rebuild again for t1, since only the last source is kept.
        if (!toUnicodeCache.HasValue() || (object)toUnicodeSource != (object)a) {
            d = toUnicodeCache = (CachedResult<LookupBase2>)CreateToUnicode(toUnicodeSource = a);
        } else {
            d = toUnicodeCache;
        }
        return (LookupBase2)d;
    }

    internal FontDescriptorInfo GetDescriptor() {
        CachedResult<FontDescriptorInfo> d;
        // The same lazy pattern serves the descriptor, CID info, font file, encoding, font
        // dictionary and default width: the factory runs once, until the matching reset clears the
        // field.
        if (!descriptorCache.HasValue()) {
            d = descriptorCache = (CachedResult<FontDescriptorInfo>)CreateDescriptor();
        } else {
            d = descriptorCache;
        }
        return (FontDescriptorInfo)d;
    }

    internal LookupBase GetCidInfo() {
        CachedResult<LookupBase> d;
        if (!cidInfoCache.HasValue()) {
            d = cidInfoCache = (CachedResult<LookupBase>)CreateCidInfo();
        } else {
            d = cidInfoCache;
        }
        return (LookupBase)d;
    }

    internal CharSet2 GetFontFile() {
        CachedResult<CharSet2> d;
        if (!fontFileCache.HasValue()) {
            d = fontFileCache = (CachedResult<CharSet2>)CreateFontFile();
        } else {
            d = fontFileCache;
        }
        return (CharSet2)d;
    }

    private protected bool HasEmbeddedFont() {
        // Any Standard 14 name counts as embedded without consulting the descriptor. Otherwise the
        // descriptor must report embedding, and a missing descriptor gives false.
        if (!GetFontName().IsStandard14()) {
            return GetFontDescriptor()?.IsEmbedded() ?? false;
        }
        return true;
    }

    internal void SetName(FontFamilyQuery a) {
        // Converts the query to a PDF name before storing it under BaseFont.
        dictionary.SetInheritableValue(BaseFontKey, a.ToPdfName());
    }

    private protected DecodeContext2 GetEncodingValue() {
        return (DecodeContext2)dictionary.GetInheritableValue(EncodingKey);
    }

    private protected void SetEncodingValue(DecodeContext2 a) {
        dictionary.SetInheritableValue(EncodingKey, a);
    }

    internal virtual double GetWidthTolerance() {
        // Subclasses may override this default tolerance of 0.001.
        return 0.001;
    }

    internal StreamSourceBase GetEncoding() {
        CachedResult<StreamSourceBase> d;
        if (!encodingCache.HasValue()) {
            d = encodingCache = (CachedResult<StreamSourceBase>)CreateEncoding();
        } else {
            d = encodingCache;
        }
        return (StreamSourceBase)d;
    }

    internal CmapSubtable GetFontDictionary() {
        CachedResult<CmapSubtable> d;
        if (!fontDictionaryCache.HasValue()) {
            // Built from the current Encoding entry on first use, unless the constructor seeded
            // it. ResetEncoding does not clear this cache.
            d = fontDictionaryCache = (CachedResult<CmapSubtable>)CreateFontDictionary(GetEncodingValue());
        } else {
            d = fontDictionaryCache;
        }
        return (CmapSubtable)d;
    }

    internal double GetDefaultWidth() {
        CachedResult<double> d;
        if (!defaultWidthCache.HasValue()) {
            d = defaultWidthCache = (CachedResult<double>)CalculateDefaultWidth();
        } else {
            d = defaultWidthCache;
        }
        return (double)d;
    }

    internal void ReleaseFontFile() {
        ((EncodingResource)GetEncodingValue().GetTarget().Owner).Release();
        fontFileCache = default(CachedResult<CharSet2>);
    }

    internal void ResetEncoding() {
        // Clears toUnicodeSource too, so the next GetToUnicode rebuilds for whatever table it
        // receives.
        encodingCache = default(CachedResult<StreamSourceBase>);
        toUnicodeSource = null;
        toUnicodeCache = default(CachedResult<LookupBase2>);
    }

    internal void ResetDescriptors() {
        // The default width is cleared alongside the descriptors because CalculateDefaultWidth
        // reads the font descriptor.
        defaultWidthCache = default(CachedResult<double>);
        descriptorCache = default(CachedResult<FontDescriptorInfo>);
        cidInfoCache = default(CachedResult<LookupBase>);
    }

    internal FontDescriptor3 CreateTextRun(FontSimulation a, bool b, FontFamily? c) {
        // The descriptor's own BuildFontObject wins. Only when the descriptor is missing or
        // returns null does the subtype decide how to resolve the font by name.
        FontDescriptor3 d = GetFontDescriptor()?.BuildFontObject(a, b, c, this);
        if (d != null) {
            return d;
        }
        // Type1 and TrueType use their own name, and Type0 uses its descendant font's name. Other
        // subtypes, such as Type3 or MMType1, leave d null and get the default font.
        switch (GetSubtype()) {
        case AccessFlags.Type1:
            FontFamilyQuery name = GetFontName();
            {
                // The subset tag is stripped so lookup uses the plain font name. A Standard 14
                // match goes to the registry by its display name, and anything else goes to
                // FontMatcher.
                FontFamilyQuery baseName = name.WithoutSubsetTag();
                Standard14Font standardFont = baseName.GetStandard14Font();
                if (standardFont == Standard14Font.None) {
                    d = FontMatcher.ResolveFont(baseName.ToString(), a, null, default(FontStyleValue?), default(FontWeightValue?), default(FontStretchValue?));
                } else {
                    d = FontRegistry.GetStandardFont(EnumConverter.ToDisplayName<Standard14Font>(standardFont).ToString());
                }
            }
            break;
        case AccessFlags.TrueType:
            name = GetFontName();
            name = name.WithoutSubsetTag();
            d = FontMatcher.ResolveFont(name.ToString(), a, null, default(FontStyleValue?), default(FontWeightValue?), default(FontStretchValue?));
            break;
        case AccessFlags.Type0:
            name = ((CompositeFont)this).GetDescendantFont().GetBaseFontName();
            name = name.WithoutSubsetTag();
            d = FontMatcher.ResolveFont(name.ToString(), a, null, default(FontStyleValue?), default(FontWeightValue?), default(FontStretchValue?));
            break;
        }
        // Falls back to the registry's default font whenever nothing was resolved.
        return d ?? FontRegistry.GetDefaultFont();
    }

    private protected override sealed PdfContentFilter ResolveFont(PdfDocument2 a) {
        return TryResolve(a);
    }

    internal FontObject TryResolve(PdfDocument2 a) {
        // Checks the parent document's state when there is one. If TryCopy yields a copy for
        // document a, a new wrapper over the copy is returned; otherwise this same instance is
        // returned.
        ParentDocument?.CheckState();
        if (PdfContentFilter.TryCopy(dictionary, a, true, out ContainerObject result)) {
            return FontObject.CreateFromDictionary((PdfDictionary)result);
        }
        return this;
    }

    internal FontObject ApplyTransform(CloneOptions2 a) {
        ParentDocument?.CheckState();
        // Unlike TryResolve, this always returns a new wrapper, built over the dictionary cloned
        // by the options.
        return CreateFromDictionary((PdfDictionary)a.Clone(dictionary));
    }

    private double CalculateDefaultWidth() {
        // When IsStandardFont is true, the cast requires this to be a CompositeFont, and the
        // descendant's default width is used without the 0.25 factor. Other fonts use the first
        // nonzero of average, missing and max width, x-height and bounding-box width, times 0.25.
        // Zero becomes 250, and every result is then multiplied by 0.75. Example: average 0 and
        // missing 600 give 600 × 0.25 = 150, then 112.5; no descriptor gives 250 × 0.75 = 187.5.
        double num = 0.0;
        if (IsStandardFont()) {
            num = ((CompositeFont)this).GetDescendantFont().GetDefaultWidth();
        } else {
            FontDescriptor5 descriptor = GetFontDescriptor();
            if (descriptor != null) {
                num = descriptor.GetAverageWidth();
                if (num == 0.0) {
                    num = descriptor.GetMissingWidth();
                }
                if (num == 0.0) {
                    num = descriptor.GetMaxWidth() ?? 0.0;
                    if (num == 0.0) {
                        num = descriptor.GetXHeight();
                    }
                    if (num == 0.0) {
                        num = descriptor.FontBoundingBox?.GetWidth() ?? 0.0;
                    }
                }
                num *= 0.25;
            }
        }
        if (num == 0.0) {
            num = 250.0;
        }
        num *= 0.75;
        return num;
    }

    internal virtual FontScore CreateFontDescription() {
        FontScore.WeightKind a;
        FontScore.WidthKind b;
        FontDescriptor5 descriptor = GetFontDescriptor();
        // Sources are tried in order: explicit metrics data from the descriptor, then the metrics
        // source of a TargetSet encoding when it is not the default value, then a score derived
        // from the descriptor's flags, weight and stretch.
        if (descriptor != null) {
            FontMetricsData2? metricsData = descriptor.GetMetricsData();
            if (metricsData.HasValue) {
                return FontScore.FromMetricsData(metricsData.GetValueOrDefault());
            }
        }
        // The encoding fallback is tried only when a descriptor exists.
        if (descriptor != null && GetEncoding() is TargetSet targets) {
            FontMetricsData2 sourceData = targets.GetMetricsSource().GetMetricsData();
            if (!sourceData.Equals(default(FontMetricsData2))) {
                return FontScore.FromMetricsData(sourceData);
            }
        }
        // These defaults are returned unchanged when there is no descriptor.
        FontScore.FamilyKind family = FontScore.FamilyKind.Text;
        FontScore.StrokeKind stroke = FontScore.StrokeKind.Normal;
        FontScore.SerifKind serif = FontScore.SerifKind.NoFit;
        a = FontScore.WeightKind.Book;
        b = FontScore.WidthKind.Normal;
        FontScore.ProportionKind proportion = FontScore.ProportionKind.Modern;
        FontScore.SpacingKind spacing = FontScore.SpacingKind.Proportional;
        if (descriptor != null) {
            FontFlags2 flags = descriptor.GetFlags();
            // Script takes precedence over Symbolic when both flags are set. Serif independently
            // changes the stroke and serif kinds.
            if (FlagHelper.HasFlag(flags, FontFlags2.Script)) {
                family = FontScore.FamilyKind.HandWritten;
            } else if (FlagHelper.HasFlag(flags, FontFlags2.Symbolic)) {
                family = FontScore.FamilyKind.Symbol;
            }
            if (FlagHelper.HasFlag(flags, FontFlags2.Serif)) {
                stroke = FontScore.StrokeKind.NoFit;
                serif = FontScore.SerifKind.Cove;
            }
            FontWeightValue? weight = descriptor.GetWeight();
            if (weight.HasValue) {
                // Weights fall into 100-wide buckets whose upper bounds run 150, 250 and so on up
                // to 950. So 400 gives Book, 451 gives Medium, 700 gives Bold, and anything above
                // 950 gives ExtraBlack.
                switch ((int)weight.GetValueOrDefault()) {
                case var value:
                    if (value <= 150) {
                        a = FontScore.WeightKind.VeryLight;
                    } else if (value <= 250) {
                        a = FontScore.WeightKind.Light;
                    } else if (value <= 350) {
                        a = FontScore.WeightKind.Thin;
                    } else if (value <= 450) {
                        a = FontScore.WeightKind.Book;
                    } else if (value <= 550) {
                        a = FontScore.WeightKind.Medium;
                    } else if (value <= 650) {
                        a = FontScore.WeightKind.Demi;
                    } else if (value <= 750) {
                        a = FontScore.WeightKind.Bold;
                    } else if (value <= 850) {
                        a = FontScore.WeightKind.Heavy;
                    } else if (value <= 950) {
                        a = FontScore.WeightKind.Black;
                    } else {
                        a = FontScore.WeightKind.ExtraBlack;
                    }
                    break;
                }
            }
            // Fixed pitch sets the width kind to NoFit, but a stretch value read next overrides
            // it.
            if (FlagHelper.HasFlag(flags, FontFlags2.FixedPitch)) {
                b = FontScore.WidthKind.NoFit;
                proportion = FontScore.ProportionKind.NoFit;
                spacing = FontScore.SpacingKind.Monospaced;
            }
            FontStretchValue? stretch = descriptor.GetStretch();
            if (stretch.HasValue) {
                // Semi-condensed and semi-expanded collapse into Condensed and Extended, and
                // values not listed map to NoFit.
                switch (stretch.GetValueOrDefault()) {
                case FontStretchValue.UltraCondensed:
                    b = FontScore.WidthKind.SuperCondensed;
                    break;
                case FontStretchValue.ExtraCondensed:
                    b = FontScore.WidthKind.VeryCondensed;
                    break;
                case FontStretchValue.Condensed:
                    b = FontScore.WidthKind.Condensed;
                    break;
                case FontStretchValue.SemiCondensed:
                    b = FontScore.WidthKind.Condensed;
                    break;
                case FontStretchValue.Normal:
                    b = FontScore.WidthKind.Normal;
                    break;
                case FontStretchValue.SemiExpanded:
                    b = FontScore.WidthKind.Extended;
                    break;
                case FontStretchValue.Expanded:
                    b = FontScore.WidthKind.Extended;
                    break;
                case FontStretchValue.ExtraExpanded:
                    b = FontScore.WidthKind.VeryExtended;
                    break;
                case FontStretchValue.UltraExpanded:
                    b = FontScore.WidthKind.SuperExtended;
                    break;
                default:
                    b = FontScore.WidthKind.NoFit;
                    break;
                }
            }
        }
        // Starts from a zero value, then sets each of the seven kinds computed above.
        FontScore result = new FontScore((sbyte)0);
        result.SetFamilyKind(family);
        result.SetStrokeKind(stroke);
        result.SetSerifKind(serif);
        result.SetWeight(a);
        result.SetWidth(b);
        result.SetProportion(proportion);
        result.SetSpacing(spacing);
        return result;
    }
}
