/*
 * Picks a font for each character when the requested face cannot draw it, converts between two
 * sets of geometry, color and fill types, and holds import settings. FontFallbackResolver first
 * asks the catalog for the requested key. If that fails, it walks an ordered chain of family-name
 * lists and stops at the first family whose catalog entry passes the code-point check.
 * SplitIntoRuns runs that chain per code point to cut text into runs, each tagged with the key of
 * its font, and keeps the last chosen font in a field across calls. TypeConversionExtensions holds
 * stateless one-way mappings, and ImportOptions stores typed settings plus two property
 * dictionaries that key lookups read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class FontFallbackResolver
{
    /// <summary>
    /// Source of every font lookup; a candidate key is accepted only when the catalog lookup
    /// succeeds and the returned entry passes its code-point check.
    /// </summary>
    private readonly FontCatalog catalog;
    /// <summary>
    /// May be null, in which case the provider step yields no names; given a family name it
    /// supplies alternative families, which are the first fallback step tried.
    /// </summary>
    private readonly Func<string, IEnumerable<string>> fallbackNamesProvider;
    /// <summary>
    /// Created on first use by TryFallbackTable and reused for every later lookup by this resolver.
    /// </summary>
    private FallbackFontTable fallbackTable;
    /// <summary>
    /// Font of the previous run. It survives across SplitIntoRuns calls, so new text continues the
    /// last font until a covered character switches it; it has no value before the first call.
    /// </summary>
    private KeyValuePair<FontKey, FontEntry>? lastResolved;

    public FontFallbackResolver(FontCatalog catalog, Func<string, IEnumerable<string>> fallbackNamesProvider)
    {
        this.catalog = catalog;
        this.fallbackNamesProvider = fallbackNamesProvider;
    }

    /// <summary>
    /// Builds the key from name and style flags and resolves it for one code point; when nothing is
    /// found the built key comes back unchanged.
    /// </summary>
    public FontKey FindFont(string fontName, bool italic, bool bold, int codePoint)
    {
        return FindFontKey(FontKey.auhx(fontName, italic, bold), codePoint);
    }

    public FontKey FindFontKey(FontKey key, int codePoint)
    {
        KeyValuePair<FontKey, FontEntry> resolved;
        // Regular fallbacks are allowed here, so a bold or italic request may come back as the
        // plain face of a fallback family.
        if (!TryResolveFont(key, codePoint, true, out resolved))
            return key;
        return resolved.Key;
    }

    public FontKey FindFontDefault(string fontName, bool italic, bool bold)
    {
        // Code point 32 is the space character, so this resolves the face for ordinary text rather
        // than for one specific glyph.
        return FindFont(fontName, italic, bold, 32);
    }

    /// <summary>
    /// The requested key wins when it draws the code point. Otherwise it tries, in order: provider
    /// names, the fallback table, a fixed default family with the same style, locale families for
    /// the code point, the catalog's substitute entry, the matched descriptor's families, built-in
    /// resource families, families in files at the catalog location, then the default descriptor.
    /// The first success wins; on failure the result holds the original key with a null entry.
    /// </summary>
    public bool TryResolveFont(FontKey key, int codePoint, bool allowRegular, out KeyValuePair<FontKey, FontEntry> result)
    {
        FontEntry entry;
        if (catalog.ugz(key, codePoint, out entry) && entry.kqh(codePoint))
        {
            result = new KeyValuePair<FontKey, FontEntry>(key, entry);
            return true;
        }

        // The fallback chain runs only when the lookup gave no entry, the entry has no kpu()
        // object, or that object's predicate is false; otherwise the method fails at once with the
        // requested key.
        if (entry == null || entry.kpu() == null || !entry.kpu().__n7e39ef493418ea05a33ead2e())
        {
            KeyValuePair<FontKey, FontEntry> found;

            if (TryProviderFallbacks(key, codePoint, allowRegular, out found))
            {
                result = found;
                return true;
            }

            if (TryFallbackTable(key, codePoint, allowRegular, out found))
            {
                result = found;
                return true;
            }

            // Keeps the request's style flags, so a bold italic request probes the bold italic
            // face of this family.
            FontKey defaultKey = FontKey.auhx(StringTable.bvwc(-1060876420), key.auic(), key.auid());
            if (catalog.ugz(defaultKey, codePoint, out entry) && entry.kqh(codePoint))
            {
                result = new KeyValuePair<FontKey, FontEntry>(defaultKey, entry);
                return true;
            }

            if (TryLocaleFallbacks(key, codePoint, allowRegular, out found))
            {
                result = found;
                return true;
            }

            // The result key is rebuilt from the substitute entry's first family name and its own
            // style, not the requested style, so callers get the face actually picked.
            if (catalog.uha(key, codePoint, out entry) && entry.kpu() != null)
            {
                string familyName = entry.kpu().bsqf().First().Value;
                FontDescription description = entry.kpu().__n0c02036787b5132bd6183c62();
                // Any style other than Normal counts as italic; only weights strictly above Normal
                // count as bold, so lighter weights map to regular.
                bool italic = description.aanj() != GemBox.Drawing.FontStyles.Normal;
                bool bold = description.aank() > GemBox.Drawing.FontWeights.Normal;
                result = new KeyValuePair<FontKey, FontEntry>(FontKey.auhx(familyName, italic, bold), entry);
                return true;
            }

            bool matched;
            FontDescriptor descriptor;
            // The matched flag is not read; only the descriptor's family names feed the next
            // search.
            catalog.ugy(key, out matched, out descriptor);
            if (TryFamilies(descriptor.GetFontStyle().Select(p => p.Value), key, codePoint, allowRegular, out found))
            {
                result = found;
                return true;
            }

            KeyValuePair<FontKey, FontEntry> candidate = default(KeyValuePair<FontKey, FontEntry>);

            // Distinct keeps a family shared by several resources from being probed twice. From
            // here on, regular fallback is allowed whatever the caller passed.
            IEnumerable<string> builtInNames = AssemblyResourceReader.xlh().SelectMany(d => d.GetFontStyle().Select(p => p.Value)).Distinct();
            if (TryFamilies(builtInNames, key, codePoint, true, out found))
            {
                // A TrueType match returns at once; any other match is held as candidate and, when
                // its entry is set, returned at the next check before the location search runs.
                bool isTrueType = found.Value != null && (found.Value.kpu()?.bspi()).GetValueOrDefault() == FontFormat2.TrueType;
                if (isTrueType)
                {
                    result = found;
                    return true;
                }
                candidate = found;
            }

            if (candidate.Value != null)
            {
                result = candidate;
                return true;
            }

            // Reached only when the built-in search left no candidate; the catalog location, when
            // set, supplies more files whose families are searched the same way.
            Uri location = catalog.ugl;
            if (location != null)
            {
                FontFileSet files = AssemblyResourceReader.xku(location);
                if (files != null)
                {
                    IEnumerable<string> fileNames = files.SelectMany(d => d.GetFontStyle().Select(p => p.Value)).Distinct();
                    if (TryFamilies(fileNames, key, codePoint, true, out found))
                    {
                        bool isTrueType = found.Value != null && (found.Value.kpu()?.bspi()).GetValueOrDefault() == FontFormat2.TrueType;
                        if (isTrueType)
                        {
                            result = found;
                            return true;
                        }
                        candidate = found;
                    }
                }
            }

            if (candidate.Value != null)
            {
                result = candidate;
                return true;
            }

            // Last resort: the default descriptor's family, unless that descriptor's predicate
            // rules it out.
            if (TryDefaultFont(key, codePoint, out found))
            {
                result = found;
                return true;
            }
        }

        // Failure keeps the requested key with a null entry, which FindFontKey turns into
        // returning the key as is.
        result = new KeyValuePair<FontKey, FontEntry>(key, null);
        return false;
    }

    /// <summary>
    /// Success depends only on the catalog lookup; the entry's code-point check is not applied. The
    /// returned key is the original request, not the adjusted key used for the lookup.
    /// </summary>
    private bool TryDefaultFont(FontKey key, int codePoint, out KeyValuePair<FontKey, FontEntry> result)
    {
        FontDescriptor descriptor = AssemblyResourceReader.xkj();
        if (descriptor.__n3635ab0fc47aece1d1da4774())
        {
            result = new KeyValuePair<FontKey, FontEntry>(key, null);
            return false;
        }

        FontEntry entry;
        bool found = catalog.ugz(key.auhz(descriptor.Spec().vwl()), codePoint, out entry);
        result = new KeyValuePair<FontKey, FontEntry>(key, entry);
        return found;
    }

    private bool TryProviderFallbacks(FontKey key, int codePoint, bool allowRegular, out KeyValuePair<FontKey, FontEntry> result)
    {
        return TryFamilies(GetProviderFallbacks(key.auia(), codePoint), key, codePoint, allowRegular, out result);
    }

    private bool TryFallbackTable(FontKey key, int codePoint, bool allowRegular, out KeyValuePair<FontKey, FontEntry> result)
    {
        if (fallbackTable == null)
            fallbackTable = FallbackFontTable.azlq();
        return TryFamilies(fallbackTable.__nd1ae0ac9634567529f5f72a7(key.auia()), key, codePoint, allowRegular, out result);
    }

    private bool TryLocaleFallbacks(FontKey key, int codePoint, bool allowRegular, out KeyValuePair<FontKey, FontEntry> result)
    {
        return TryFamilies(LocaleFallbacks.anud(codePoint), key, codePoint, allowRegular, out result);
    }

    /// <summary>
    /// Makes two passes over the same names: first with the requested style flags, then, if
    /// allowRegular and the request is bold or italic, with both flags cleared. Example: a bold
    /// request over families A and B tries A bold, B bold, A regular, B regular. The sequence is
    /// enumerated twice, so a lazy source such as GetProviderFallbacks calls its provider again.
    /// </summary>
    private bool TryFamilies(IEnumerable<string> familyNames, FontKey key, int codePoint, bool allowRegular, out KeyValuePair<FontKey, FontEntry> result)
    {
        foreach (string familyName in familyNames)
        {
            FontKey candidate = FontKey.auhx(familyName, key.auic(), key.auid());
            FontEntry entry;
            if (catalog.ugz(candidate, codePoint, out entry) && entry.kqh(codePoint))
            {
                result = new KeyValuePair<FontKey, FontEntry>(candidate, entry);
                return true;
            }
        }

        if (allowRegular && (key.auid() || key.auic()))
        {
            foreach (string familyName in familyNames)
            {
                FontKey candidate = FontKey.auhx(familyName, false, false);
                FontEntry entry;
                if (catalog.ugz(candidate, codePoint, out entry) && entry.kqh(codePoint))
                {
                    result = new KeyValuePair<FontKey, FontEntry>(candidate, entry);
                    return true;
                }
            }
        }

        result = new KeyValuePair<FontKey, FontEntry>(key, null);
        return false;
    }

    /// <summary>
    /// Iterator, so nothing runs until enumeration. A null family name, a null provider or a null
    /// provider result gives an empty sequence, and null or empty names are skipped.
    /// </summary>
    private IEnumerable<string> GetProviderFallbacks(string familyName, int codePoint)
    {
        if (familyName == null || fallbackNamesProvider == null)
            yield break;

        IEnumerable<string> names = fallbackNamesProvider(familyName);
        if (names == null)
            yield break;

        foreach (string name in names)
        {
            if (!string.IsNullOrEmpty(name))
                yield return name;
        }
    }

    /// <summary>
    /// Cuts text into consecutive runs, each paired with the key of the font that draws it.
    /// Example: for aβb where the base face draws a and b and only fallback F draws β, the runs are
    /// a with the base key, β with F's key, then b with the base key.
    /// </summary>
    public IEnumerable<KeyValuePair<string, FontKey>> SplitIntoRuns(string text, string fontName, bool italic, bool bold)
    {
        FontKey baseKey = FontKey.auhx(fontName, italic, bold);
        FontEntry baseEntry;
        // The lookup's result is ignored and baseEntry may be null, in which case characters only
        // ever go through the fallback path.
        catalog.ugz(baseKey, -1, out baseEntry);
        // Only the first call seeds the current font; later calls continue from the font the
        // previous call ended with.
        if (!lastResolved.HasValue)
            lastResolved = new KeyValuePair<FontKey, FontEntry>(baseKey, baseEntry);

        // start and length are offsets into text. charCount adds the enumerator's extra length, so
        // the characters counted for one code point are never split across runs.
        int start = 0;
        int length = 0;
        TextBreaking.CodePointEnumerator codePoints = new TextBreaking.CodePointEnumerator(text);
        while (codePoints.MoveNext())
        {
            int codePoint = codePoints.Current;
            int charCount = codePoints.GetCurrentLength() + codePoints.GetExtraLength();

            // Soft hyphen and non-breaking hyphen are rendered as hyphen-minus.
            if (codePoint == 173 || codePoint == 8209)
                codePoint = 45;

            // Once a font is chosen, variation selectors join the current run without a lookup, so
            // they stay with the character they modify.
            if (TextBreaking.IsVariationSelector(codePoint) && lastResolved.Value.Value != null)
            {
                length += charCount;
                continue;
            }

            // The base face wins whenever it covers the code point with its extra code point, even
            // inside a fallback run, so text returns to the requested font as soon as it can.
            if (baseEntry != null && baseEntry.kqh(codePoint, codePoints.GetExtraCodePoint()))
            {
                if (ReferenceEquals(lastResolved.Value.Value, baseEntry))
                {
                    length += charCount;
                    continue;
                }

                // A run is emitted only when it has a font and nonzero length; text gathered while
                // no font was chosen is dropped, though start still moves past it.
                if (lastResolved.Value.Value != null && length > 0)
                    yield return new KeyValuePair<string, FontKey>(text.Substring(start, length), lastResolved.Value.Key);

                start += length;
                length = charCount;
                lastResolved = new KeyValuePair<FontKey, FontEntry>(baseKey, baseEntry);
                continue;
            }

            FontEntry current = lastResolved.Value.Value;
            // A fallback already in use keeps going while it matches the requested style and
            // covers the character, which avoids a lookup per character and needless run breaks.
            if (!ReferenceEquals(current, baseEntry) && current != null && current.kqi(italic, bold) && current.kqh(codePoint, codePoints.GetExtraCodePoint()))
            {
                length += charCount;
                continue;
            }

            KeyValuePair<FontKey, FontEntry> resolved;
            // allowRegular is false here, so a fallback found for a run must keep the requested
            // style flags.
            if (TryResolveFont(baseKey, codePoint, false, out resolved))
            {
                if (lastResolved.Value.Value != null && length > 0)
                    yield return new KeyValuePair<string, FontKey>(text.Substring(start, length), lastResolved.Value.Key);

                start += length;
                length = charCount;
                lastResolved = resolved;
            }
            else
            {
                // No font found: the character stays in the current run and takes whatever font
                // that run ends with.
                length += charCount;
            }
        }

        // Flushes the final run; lastResolved keeps its font for the next call.
        if (lastResolved.Value.Value != null && length > 0)
            yield return new KeyValuePair<string, FontKey>(text.Substring(start, length), lastResolved.Value.Key);
    }
}

internal static class TypeConversionExtensions
{
    /// <summary>
    /// Indexed by the integer value of ColorModel in ToColorSpace. Slot 1 holds null, and slots 4
    /// and 5 each hold a pattern space.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ColorSpace[] colorSpaces = new ColorSpace[]
    {
        ColorSpace.CreateGray(),
        null,
        ColorSpace.CreateRgb(),
        ColorSpace.CreateCmyk(),
        ColorSpace.CreatePattern(),
        ColorSpace.CreatePattern()
    };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PathFillRule ToFillRuleCode(this FillMode mode)
    {
        // Every mode other than EvenOdd maps to Nonzero.
        return mode == FillMode.EvenOdd ? PathFillRule.EvenOdd : PathFillRule.Nonzero;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Point4 ToPoint(this Vector2 vector)
    {
        return new Point4(vector.X, vector.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Size3 ToSize(this PageSize size)
    {
        return new Size3(size.arej(), size.arel());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static BoundsRect ToRectangle(this Bounds3 bounds)
    {
        return new BoundsRect(bounds.calc(), bounds.cald(), bounds.caks(), bounds.caku());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static BoundsRect ToRectangleWithOffset(this Bounds3 bounds, Point4 origin)
    {
        // The first coordinate is shifted by the origin's first coordinate. The second is the
        // origin's second coordinate minus the sum of cakq() and caku(). Example: origin (10, 100)
        // with cako 5, cakq 20 and caku 30 gives (15, 50).
        return new BoundsRect(bounds.cako() + origin.bslh(), origin.bsli() - (bounds.cakq() + bounds.caku()), bounds.caks(), bounds.caku());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static AffineTransform2 ToMatrix(this in Matrix3x2 matrix)
    {
        return new AffineTransform2(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.M31, matrix.M32);
    }

    internal static FillMode ToFillRule(this PathFillRule rule)
    {
        // Only EvenOdd maps back to EvenOdd; any other rule becomes nonzero winding.
        if (rule != PathFillRule.EvenOdd)
            return FillMode.NonzeroWindingNumber;
        return FillMode.EvenOdd;
    }

    internal static List<PathSegment> ToElementList(this Geometry2 geometry)
    {
        List<PathSegment> segments = new List<PathSegment>();
        // The collector fills the passed list as a side effect of the chained calls, and that same
        // list is returned.
        new ElementCollector((ElementFilter)ElementCollector.itu.bwhg, segments).bwgq().asfo(geometry.asbt()).asfy(geometry);
        segments.ForEach(segment => segment.anag = null);
        return segments;
    }

    internal static ColorIntentValue ToColorIntent(this RenderingIntent intent)
    {
        switch (intent)
        {
            case RenderingIntent.Perceptual:
                return new ColorIntentValue(ColorIntent.Perceptual);
            case RenderingIntent.RelativeColorimetric:
                return new ColorIntentValue(ColorIntent.RelativeColorimetric);
            case RenderingIntent.Saturation:
                return new ColorIntentValue(ColorIntent.Saturation);
            case RenderingIntent.AbsoluteColorimetric:
                return new ColorIntentValue(ColorIntent.AbsoluteColorimetric);
            default:
                // An unknown intent gives the default ColorIntentValue instead of throwing.
                return default(ColorIntentValue);
        }
    }

    internal static RenderingIntent? ToRenderingIntent(this ColorIntentValue? intent)
    {
        // A missing intent, or any value outside the four known intents, yields null.
        if (!intent.HasValue)
            return null;

        switch (intent.GetValueOrDefault().bhpe())
        {
            case ColorIntent.AbsoluteColorimetric:
                return RenderingIntent.AbsoluteColorimetric;
            case ColorIntent.RelativeColorimetric:
                return RenderingIntent.RelativeColorimetric;
            case ColorIntent.Saturation:
                return RenderingIntent.Saturation;
            case ColorIntent.Perceptual:
                return RenderingIntent.Perceptual;
            default:
                return null;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ColorSpace ToColorSpace(this ColorModel model)
    {
        // The enum value is used directly as an array index, so values outside 0 to 5 throw
        // IndexOutOfRangeException, and value 1 returns null.
        return colorSpaces[(int)model];
    }

    internal static Color3 ToColor(this BackgroundType background)
    {
        // The component count follows the model: one for gray, three for RGB, four for CMYK. Other
        // models give null.
        switch (background.zld().__n78f622776a7ea86342465fa0())
        {
            case ColorModel.Gray:
                return new GrayColor(background[0]);
            case ColorModel.Rgb:
                return new RgbColor3(background[0], background[1], background[2]);
            case ColorModel.Cmyk:
                return new CmykColor(background[0], background[1], background[2], background[3]);
            default:
                return null;
        }
    }

    internal static ColorSpecification2 ToColorSpecificationWithIntent(this BackgroundType background, out PdfValue softMask)
    {
        Color3 color;
        // When the background holds a Color3, its transform's dictionary becomes the soft mask and
        // the color is unwrapped to its inner value. SoftMask.TypeName marks the no-transform case
        // and is compared by reference.
        if (background.zlk<Color3>(out color))
        {
            softMask = color.Transform?.GetDictionary() ?? SoftMask.TypeName;
            if (!ReferenceEquals(softMask, SoftMask.TypeName))
                color = ((WrappedGeometry)(object)color).GetInner();
            return new ColorSpecification2(ToColorSpace(background.zld().__n78f622776a7ea86342465fa0()), color);
        }

        // Specifications built from components carry no mask, so softMask is SoftMask.TypeName in
        // this branch; unsupported models give the default specification.
        softMask = SoftMask.TypeName;
        switch (background.zld().__n78f622776a7ea86342465fa0())
        {
            case ColorModel.Gray:
                return ColorSpecification2.mkc(background[0]);
            case ColorModel.Rgb:
                return ColorSpecification2.mkd(background[0], background[1], background[2]);
            case ColorModel.Cmyk:
                return ColorSpecification2.mke(background[0], background[1], background[2], background[3]);
            default:
                return default(ColorSpecification2);
        }
    }

    internal static CellValue ScaleComponents(this ComponentVector pattern, double scale)
    {
        // When loc() is true, the shared NoDash value is returned and no array is built.
        if (pattern.loc())
            return DashPatterns.NoDash;

        // Each component and the lnz() value are multiplied by scale. Example: components 3 and 1
        // with lnz 0.5 and scale 2 give 6 and 2 with 1.
        double[] values = new double[pattern.loa()];
        for (int i = 0; i < values.Length; i++)
            values[i] = pattern[i] * scale;

        return new CellValue(values, pattern.lnz() * scale);
    }
}

/// <summary>
/// The typed fields are independent of the two dictionaries, which hold free-form properties read
/// by key.
/// </summary>
internal sealed class ImportOptions : PropertySource
{
    private string defaultFontName;
    private string title;
    private string author;
    private string subject;
    private bool compressStreams;
    private bool embedFonts;
    private readonly Dictionary<string, string> stringProperties = new Dictionary<string, string>();
    private readonly Dictionary<string, object> objectProperties = new Dictionary<string, object>();

    public ImportOptions()
    {
    }

    public string DefaultFontName
    {
        get { return defaultFontName; }
        set { defaultFontName = value; }
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetAuthor()
    {
        return author;
    }

    public void SetAuthor(string value)
    {
        author = value;
    }

    public string GetSubject()
    {
        return subject;
    }

    public void SetSubject(string value)
    {
        subject = value;
    }

    public bool GetCompressStreams()
    {
        return compressStreams;
    }

    public void SetCompressStreams(bool value)
    {
        compressStreams = value;
    }

    public bool GetEmbedFonts()
    {
        return embedFonts;
    }

    public void SetEmbedFonts(bool value)
    {
        embedFonts = value;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers add and remove properties on this object
    /// directly.
    /// </summary>
    public Dictionary<string, string> GetStringProperties()
    {
        return stringProperties;
    }

    public Dictionary<string, object> GetObjectProperties()
    {
        return objectProperties;
    }

    /// <summary>
    /// The primary key is read only from the string dictionary. Fallback keys are read only from
    /// the object dictionary, in order, and the first hit is converted with the invariant culture;
    /// for example, a fallback holding the integer 5 returns "5". A null fallback key makes
    /// TryGetValue throw ArgumentNullException.
    /// </summary>
    public string GetStringValue(string key, params string[] fallbackKeys)
    {
        string value;
        if (key != null && GetStringProperties().TryGetValue(key, out value))
            return value;

        if (fallbackKeys != null)
        {
            foreach (string fallbackKey in fallbackKeys)
            {
                object objectValue;
                if (GetObjectProperties().TryGetValue(fallbackKey, out objectValue))
                    return Convert.ToString(objectValue, CultureInfo.InvariantCulture);
            }
        }

        return null;
    }

    public DateTime? GetDateValue(string key, params string[] fallbackKeys)
    {
        string text;
        DateTime parsed;
        // A stored string that fails to parse does not end the search, and the fallback keys are
        // still tried. AssumeUniversal reads a zone-less string as UTC; without AdjustToUniversal,
        // the parser returns that time converted to local time.
        if (key != null && GetStringProperties().TryGetValue(key, out text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsed))
            return parsed;

        if (fallbackKeys != null)
        {
            foreach (string fallbackKey in fallbackKeys)
            {
                object objectValue;
                // A fallback counts only when the stored object is a boxed DateTime; strings under
                // fallback keys are not parsed.
                if (GetObjectProperties().TryGetValue(fallbackKey, out objectValue) && objectValue is DateTime)
                    return (DateTime)objectValue;
            }
        }

        return null;
    }

    /// <summary>
    /// The interface members hand out the same live dictionaries as sequences of pairs.
    /// </summary>
    IEnumerable<KeyValuePair<string, string>> PropertySource.__n4781b98cb3c6f0cb7663e6f7()
    {
        return GetStringProperties();
    }

    IEnumerable<KeyValuePair<string, object>> PropertySource.__nb3a2c875f16e06b12c98cc8f()
    {
        return GetObjectProperties();
    }
}
