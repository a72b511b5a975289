/// <summary>
/// Turns a family name and bold/italic flags into a font descriptor, and then into a size-specific
/// FontSpec, caching descriptors per entry. TryGetDescriptor tries these sources in order: the
/// faces cache and face registry under baseUri, the registry without a URI, FontManager by name and
/// style, and finally the optional external resolver. GetFontSpec repeats this for a substituted
/// entry before it throws. Descriptors and FontSpecs are built on the shared fontSpec instance and
/// interned through glyphBuffer's resolver, which also shapes text.
/// </summary>
internal sealed class RunPropertiesProvider {
    internal readonly System.Uri baseUri;
    private FontSubstitutor substitutor;
    private readonly System.Func<FontSource, FontFamily2> fontConverter;
    private readonly System.Func<string, bool, bool, int, FontFamily2, FontFamily2> fontResolver;
    /// <summary>
    /// Faces already found, keyed by family name with case ignored. TrySelectFace adds to this
    /// cache, and TryGetFace checks it first.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, FontFace> faces = new System.Collections.Generic.Dictionary<string, FontFace>(System.StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Per-entry descriptor cache. A null value records an entry that could not be resolved, so
    /// later lookups return false without searching again.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<FontEntry, FontDescriptor2> descriptors = new System.Collections.Generic.Dictionary<FontEntry, FontDescriptor2>();
    private readonly GlyphBuffer glyphBuffer = new GlyphBuffer();
    private readonly FontSpec fontSpec = new FontSpec();
    private readonly FontFaceRegistry faceRegistry = new FontFaceRegistry();
    public RunPropertiesProvider(System.Uri baseUri, System.Func<string, System.Collections.Generic.IEnumerable<string>> fallbackNames = null, System.Func<FontSource, FontFamily2> fontConverter = null, System.Func<string, bool, bool, int, FontFamily2, FontFamily2> fontResolver = null) {
        this.baseUri = baseUri;
        SetSubstitutor(new FontSubstitutor(this, fallbackNames));
        // Without a converter, each FontSource is passed through unchanged as the family.
        this.fontConverter = fontConverter ?? (source => source);
        this.fontResolver = fontResolver;
    }
    public FontSubstitutor GetSubstitutor() {
        return substitutor;
    }
    private void SetSubstitutor(FontSubstitutor value) {
        substitutor = value;
    }
    public FontSpec GetFontSpec(string familyName, bool italic, bool bold, double size) {
        return GetFontSpec(FontEntry.Create(familyName, italic, bold), size);
    }
    public FontSpec GetFontSpec(FontEntry entry, double size) {
        FontDescriptor2 descriptor;
        if (TryGetDescriptor(entry, -1, out descriptor)) {
            return GetFontSpec(descriptor, size);
        }
        // The substituted entry is looked up from scratch. If it also fails, the error message
        // names the substitute's family, not the requested one.
        entry = GetSubstitutor().Substitute(entry, 32);
        if (TryGetDescriptor(entry, -1, out descriptor)) {
            return GetFontSpec(descriptor, size);
        }
        throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringResources.GetString(1104269504), entry.GetFamilyName()));
    }
    private bool TryFindFace(System.Uri uri, string familyName, out FontFace face) {
        familyName = FontEntry.NormalizeName(familyName);
        // With a URI, the registry key is built from the URI and a prefixed family name; with a
        // null URI it is the bare normalized name.
        return faceRegistry.TryGetFace(FontKey.Create(uri, uri != null ? StringResources.GetString(1104269317) + familyName : familyName), out face);
    }
    internal bool TryGetFace(FontEntry entry, out bool cached, out FontFace face) {
        cached = faces.TryGetValue(entry.GetFamilyName(), out face);
        // cached tells TrySelectFace that the face came from faces, so it is not added a second
        // time.
        return cached || TryFindFace(baseUri, entry.GetFamilyName(), out face);
    }
    public bool TryGetDescriptor(FontEntry entry, int codePoint, out FontDescriptor2 descriptor) {
        if (!descriptors.TryGetValue(entry, out descriptor)) {
            bool cached;
            FontFace face;
            if (TryGetFace(entry, out cached, out face) && TrySelectFace(entry, codePoint, face, cached, out descriptor)) {
                return true;
            }
            // This lookup is only needed when baseUri is set, because a null baseUri already made
            // the first lookup URI-less.
            if (baseUri != null && TryFindFace(null, entry.GetFamilyName(), out face) && TrySelectFace(entry, codePoint, face, false, out descriptor)) {
                return true;
            }
            // The bold and italic flags become simulation bits for the name-and-style search; for
            // example, a bold italic entry asks for both.
            FontPanose simulations = FontPanose.None;
            if (entry.IsBold()) {
                simulations |= FontPanose.BoldSimulation;
            }
            if (entry.IsItalic()) {
                simulations |= FontPanose.ItalicSimulation;
            }
            CachedTypeface typeface = FontManager.FindFontByNameAndStyle(entry.GetFamilyName(), simulations);
            if (typeface != null) {
                descriptor = CreateDescriptor(entry, codePoint, typeface);
                return true;
            }
            TryResolveExternal(entry, codePoint, out descriptor);
            // The external result is cached even when it is null, which is what makes a miss
            // permanent for this entry. The paths above cache through CreateDescriptor instead.
            descriptors.Add(entry, descriptor);
            return descriptor != null;
        }
        return descriptor != null;
    }
    public bool TryResolveExternal(FontEntry entry, int codePoint, out FontDescriptor2 descriptor) {
        if (fontResolver != null) {
            FontFamily2 family = fontResolver(entry.GetFamilyName(), entry.IsItalic(), entry.IsBold(), codePoint, null);
            if (family != null) {
                // This path goes through the CreateDescriptor overload without an entry, so it
                // adds nothing to the cache itself.
                descriptor = CreateDescriptor(TypefaceExtensions.ResolveFont(family));
                return true;
            }
        }
        descriptor = null;
        return false;
    }
    internal bool TrySelectFace(FontEntry entry, int codePoint, FontFace face, bool cached, out FontDescriptor2 descriptor) {
        CachedTypeface typeface = null;
        if (!face.UsesDefaultKey()) {
            foreach (CachedTypeface candidate in face.GetFallbackChain()) {
                // Only an outline whose name matches the requested family, ignoring case, is used,
                // and the loop stops at the first such candidate.
                if (candidate.GetOutline().GetName().Equals(entry.GetFamilyName(), System.StringComparison.OrdinalIgnoreCase)) {
                    typeface = candidate.GetOutline()[entry.GetStyle()];
                    if (typeface == null || !entry.IsBold() || !typeface.NeedsEmboldening()) {
                        break;
                    }
                    // For a bold request on a typeface that needs emboldening, the variant without
                    // bold simulation is preferred when its own weight is already Bold or heavier.
                    CachedTypeface regular = candidate.GetOutline()[entry.GetStyle() & ~FontPanose.BoldSimulation];
                    if (regular == null) {
                        break;
                    }
                    if (!(regular.GetTypefaceStyle().GetWeight() >= GemBox.Drawing.FontWeights.Bold)) {
                        break;
                    }
                    typeface = regular;
                    break;
                }
            }
        }
        if (typeface == null) {
            // When no named candidate gave a typeface, this falls back to the chain's best match
            // for the requested style.
            typeface = face.GetFallbackChain().FindBestMatch(entry.GetRequestedStyle(face)) as CachedTypeface;
        }
        if (typeface != null) {
            if (entry.IsBold()) {
                // Synthetic bold is applied only to non-embedded typefaces of the default key kind
                // that are lighter than Bold.
                if (typeface.GetKey().GetKind() == default && !typeface.IsEmbedded()) {
                    if (typeface.GetTypefaceStyle().GetWeight() < GemBox.Drawing.FontWeights.Bold) {
                        typeface = CachedTypeface.CreateSyntheticBold(typeface);
                    }
                }
            }
            if (!cached && !faces.ContainsKey(entry.GetFamilyName())) {
                faces.Add(entry.GetFamilyName(), face);
            }
            descriptor = CreateDescriptor(entry, codePoint, typeface);
            return true;
        }
        descriptor = null;
        return false;
    }
    private FontDescriptor2 CreateDescriptor(FontEntry entry, int codePoint, FontSource source) {
        FontFamily2 family = fontConverter(source);
        if (fontResolver != null) {
            family = fontResolver(entry.GetFamilyName(), entry.IsItalic(), entry.IsBold(), codePoint, family);
        }
        FontDescriptor2 descriptor = CreateDescriptor(TypefaceExtensions.ResolveFont(family));
        // Add throws on an existing key; TryGetDescriptor reaches this point only after a cache
        // miss for the entry.
        descriptors.Add(entry, descriptor);
        return descriptor;
    }
    private FontDescriptor2 CreateDescriptor(FontSource source) {
        // A placeholder source is replaced by its default family's best match for the same style.
        // Anything that is not a CachedTypeface becomes null.
        CachedTypeface typeface = (source.IsPlaceholder() ? ((CustomFontFamily)source.GetFamily()).GetDefaultFamily().GetFallbackChain().FindBestMatch(source.GetTypefaceStyle()) : source) as CachedTypeface;
        DefaultItem item = source.DeviceFontName() != null ? (DefaultItem)source : null;
        FontDescriptor2 descriptor = fontSpec.GetDescriptor();
        descriptor.Initialize(typeface, item, item != null ? item.DeviceFontName() : null);
        return glyphBuffer.resolver.Intern(descriptor);
    }
    internal FontSpec GetFontSpec(FontDescriptor2 descriptor, double size) {
        // fontSpec is overwritten on every call before interning, so none of its previous contents
        // carry over.
        fontSpec.ApplyTypeface(descriptor.GetTypeface(), descriptor.GetDefaultItem(), descriptor.GetDeviceFontName(), size);
        return glyphBuffer.resolver.Intern(fontSpec);
    }
    internal GlyphRun2 ShapeText(string text, FontSpec font, PaletteEntry color, Paint paint, ColorSpec colorSpec) {
        return glyphBuffer.ShapeText(text, font, color, paint, colorSpec);
    }
    internal FontSpec WithSize(FontSpec font, double size) {
        // An exactly equal size returns the same FontSpec; any other size is rebuilt from the
        // font's descriptor.
        if (size == font.GetSize()) {
            return font;
        }
        return GetFontSpec(font.GetDescriptor(), size);
    }
}
