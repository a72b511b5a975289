/*
 * Picks fonts that can render given characters and splits text into runs, each tagged with the
 * font to draw it in. FontFallbackResolver first tries the requested font, then walks a fixed
 * chain of candidate families: the caller's lookup, the system locator, a resource-named family,
 * the Unicode-range table, the resolver's fallback, installed fonts, fonts under the resolver's
 * base URI, and finally the default font. The first candidate whose descriptor has a table for the
 * code point wins. SplitRuns keeps the last chosen font in an instance field across calls.
 * ChildObject holds one face entry of a collection (family tag, size adjustment, source key,
 * Unicode ranges), guards its setters through the owning collection, and caches a font that source
 * changes clear. ErrorHandler reports a failure and throws.
 */
#pragma warning disable CS1587
#pragma warning disable CS1591
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Because currentRun persists between calls, each SplitRuns call starts from the font the previous
/// call ended with.
/// </summary>
internal sealed class FontFallbackResolver
{
    private readonly FontResolver2 fontResolver;
    /// <summary>
    /// Optional caller mapping from a family name to alternative family names; when null, the
    /// lookup step yields no candidates.
    /// </summary>
    private readonly Func<string, IEnumerable<string>> familyLookup;
    /// <summary>
    /// Created lazily on the first system lookup and reused afterwards.
    /// </summary>
    private SystemFontLocator systemFontLocator;
    /// <summary>
    /// Font and descriptor of the run SplitRuns is building; null until the first call and never
    /// reset afterwards.
    /// </summary>
    private KeyValuePair<Property2, FontDescriptor2>? currentRun;

    public FontFallbackResolver(FontResolver2 resolver, Func<string, IEnumerable<string>> lookup)
    {
        fontResolver = resolver;
        familyLookup = lookup;
    }

    public Property2 ResolveNamed(string familyName, bool isBold, bool isItalic, int codePoint)
    {
        return Resolve(Property2.Create(familyName, isBold, isItalic), codePoint);
    }

    public Property2 Resolve(Property2 font, int codePoint)
    {
        KeyValuePair<Property2, FontDescriptor2> keyValuePair;
        // On failure the requested font is returned unchanged rather than null.
        if (!TryResolve(font, codePoint, true, out keyValuePair))
            return font;
        return keyValuePair.Key;
    }

    public bool TryResolve(Property2 font, int codePoint, bool allowPlainStyle, out KeyValuePair<Property2, FontDescriptor2> result)
    {
        FontDescriptor2 descriptor;
        // Fast path: the requested font itself covers the code point. The descriptor set here is
        // also used by the symbol-font check below.
        if (fontResolver.TryGetFont(font, codePoint, out descriptor) && descriptor.HasTable(codePoint))
        {
            result = new KeyValuePair<Property2, FontDescriptor2>(font, descriptor);
            return true;
        }
        // A requested font that loaded as a symbol font gets no fallback at all, so the method
        // goes straight to the failure result.
        if (descriptor == null || descriptor.GetFace() == null || !descriptor.GetFace().IsSymbolFont())
        {
            KeyValuePair<Property2, FontDescriptor2> keyValuePair;
            if (TryResolveFromLookup(font, codePoint, allowPlainStyle, out keyValuePair))
            {
                result = keyValuePair;
                return true;
            }
            KeyValuePair<Property2, FontDescriptor2> keyValuePair2;
            if (TryResolveFromSystem(font, codePoint, allowPlainStyle, out keyValuePair2))
            {
                result = keyValuePair2;
                return true;
            }
            // Tries one fixed family, named by a resource string, with the requested style; unlike
            // the family lists, this step has no plain-style retry.
            Property2 key = Property2.Create(ResourceStrings.ResolveString(1898334708), font.IsBold(), font.IsItalic());
            if (fontResolver.TryGetFont(key, codePoint, out descriptor) && descriptor.HasTable(codePoint))
            {
                result = new KeyValuePair<Property2, FontDescriptor2>(key, descriptor);
                return true;
            }
            KeyValuePair<Property2, FontDescriptor2> keyValuePair3;
            if (TryResolveFromUnicodeRange(font, codePoint, allowPlainStyle, out keyValuePair3))
            {
                result = keyValuePair3;
                return true;
            }
            // Rebuilds a key from the fallback face: its first family name, plus two style flags
            // derived from the face's style and weight.
            if (fontResolver.TryGetFallbackFont(font, codePoint, out descriptor) && descriptor.GetFace() != null)
            {
                var keyValuePair4 = descriptor.GetFace().GetFamilyNames().First();
                string value = keyValuePair4.Value;
                FontKey2 fontKey = descriptor.GetFace().GetFontKey();
                bool hasStyle = fontKey.GetStyle() != GemBox.Drawing.FontStyles.Normal;
                fontKey = descriptor.GetFace().GetFontKey();
                result = new KeyValuePair<Property2, FontDescriptor2>(Property2.Create(value, hasStyle, fontKey.GetWeight() > GemBox.Drawing.FontWeights.Normal), descriptor);
                return true;
            }
            fontResolver.TryGetFontEntry(font, out _, out var fontEntry);
            // Next tries the typeface names listed in the requested font's own entry.
            if (TryResolveFromFamilies(fontEntry.GetTypeface().Select(entry => entry.Value), font, codePoint, allowPlainStyle, out keyValuePair))
            {
                result = keyValuePair;
                return true;
            }
            // Holds a non-TrueType match as a second choice. A TrueType match returns at once, but
            // a stored installed-font match is returned before the base-URI fonts are searched.
            KeyValuePair<Property2, FontDescriptor2> keyValuePair6 = default(KeyValuePair<Property2, FontDescriptor2>);
            // Searches the de-duplicated typeface names of all installed fonts and always allows
            // the plain-style retry, whatever allowPlainStyle says.
            if (TryResolveFromFamilies((from entry in FontLoader.GetInstalledFonts().SelectMany(installed => installed.GetTypeface())
                select entry.Value).Distinct(), font, codePoint, true, out keyValuePair))
            {
                FontDescriptor2 value2 = keyValuePair.Value;
                if (((value2 != null) ? value2.GetFace()?.GetFormat() : null) == FontFormat.TrueType)
                {
                    result = keyValuePair;
                    return true;
                }
                keyValuePair6 = keyValuePair;
            }
            if (keyValuePair6.Value != null)
            {
                result = keyValuePair6;
                return true;
            }
            // Fonts under the resolver's base URI are searched only when BaseUri is set.
            Uri baseUri = fontResolver.BaseUri;
            FontFaceCollection fonts = ((baseUri != null) ? FontLoader.GetFonts(baseUri) : null);
            if (fonts != null)
            {
                if (TryResolveFromFamilies((from entry in fonts.SelectMany(face => face.GetTypeface())
                    select entry.Value).Distinct(), font, codePoint, true, out keyValuePair))
                {
                    FontDescriptor2 value3 = keyValuePair.Value;
                    if (((value3 != null) ? value3.GetFace()?.GetFormat() : null) == FontFormat.TrueType)
                    {
                        result = keyValuePair;
                        return true;
                    }
                    keyValuePair6 = keyValuePair;
                }
            }
            if (keyValuePair6.Value != null)
            {
                result = keyValuePair6;
                return true;
            }
            // Last resort: the default font's source, skipped when the default is itself a
            // fallback.
            if (TryUseDefaultFont(font, codePoint, out keyValuePair))
            {
                result = keyValuePair;
                return true;
            }
        }
        // Failure keeps the requested font with a null descriptor.
        result = new KeyValuePair<Property2, FontDescriptor2>(font, null);
        return false;
    }

    /// <summary>
    /// The lookup uses the requested font with its source replaced by the default font's source,
    /// but result.Key stays the unmodified requested font.
    /// </summary>
    private bool TryUseDefaultFont(Property2 font, int codePoint, out KeyValuePair<Property2, FontDescriptor2> result)
    {
        FontSelectionBase defaultFont = FontLoader.GetDefaultFont();
        if (defaultFont.IsFallback())
        {
            result = new KeyValuePair<Property2, FontDescriptor2>(font, null);
            return false;
        }
        bool found = fontResolver.TryGetFont(font.WithSource(defaultFont.GetSource().GetValue()), codePoint, out var descriptor);
        result = new KeyValuePair<Property2, FontDescriptor2>(font, descriptor);
        return found;
    }

    private bool TryResolveFromLookup(Property2 font, int codePoint, bool allowPlainStyle, out KeyValuePair<Property2, FontDescriptor2> result)
    {
        return TryResolveFromFamilies(GetLookupFamilies(font.GetFamilyName(), codePoint), font, codePoint, allowPlainStyle, out result);
    }

    private bool TryResolveFromSystem(Property2 font, int codePoint, bool allowPlainStyle, out KeyValuePair<Property2, FontDescriptor2> result)
    {
        if (systemFontLocator == null)
        {
            systemFontLocator = SystemFontLocator.Create();
        }
        return TryResolveFromFamilies(systemFontLocator.GetNames(font.GetFamilyName()), font, codePoint, allowPlainStyle, out result);
    }

    private bool TryResolveFromUnicodeRange(Property2 font, int codePoint, bool allowPlainStyle, out KeyValuePair<Property2, FontDescriptor2> result)
    {
        return TryResolveFromFamilies(UnicodeRangeTable.EnumerateNames(codePoint), font, codePoint, allowPlainStyle, out result);
    }

    /// <summary>
    /// Makes two passes over families: first with the requested bold and italic flags, then, if
    /// allowed and the font is styled, with both off. Example: a bold request with families [A, B]
    /// tries bold A, bold B, plain A, plain B. A lazy sequence is enumerated again on the second
    /// pass.
    /// </summary>
    private bool TryResolveFromFamilies(IEnumerable<string> families, Property2 font, int codePoint, bool allowPlainStyle, out KeyValuePair<Property2, FontDescriptor2> result)
    {
        foreach (string item in families)
        {
            Property2 key = Property2.Create(item, font.IsBold(), font.IsItalic());
            if (fontResolver.TryGetFont(key, codePoint, out var descriptor) && descriptor.HasTable(codePoint))
            {
                result = new KeyValuePair<Property2, FontDescriptor2>(key, descriptor);
                return true;
            }
        }
        if (allowPlainStyle && (font.IsItalic() || font.IsBold()))
        {
            foreach (string item2 in families)
            {
                Property2 key2 = Property2.Create(item2, false, false);
                if (fontResolver.TryGetFont(key2, codePoint, out var descriptor2) && descriptor2.HasTable(codePoint))
                {
                    result = new KeyValuePair<Property2, FontDescriptor2>(key2, descriptor2);
                    return true;
                }
            }
        }
        result = new KeyValuePair<Property2, FontDescriptor2>(font, null);
        return false;
    }

    /// <summary>
    /// Yields the caller's alternatives for name, skipping null or empty entries. It yields nothing
    /// when name, the lookup or the lookup's result is null. Because this is an iterator, the
    /// lookup is invoked again on each enumeration.
    /// </summary>
    private IEnumerable<string> GetLookupFamilies(string name, int codePoint)
    {
        Func<string, IEnumerable<string>> lookup = familyLookup;
        if (name != null && lookup != null)
        {
            IEnumerable<string> enumerable = lookup.Invoke(name);
            if (enumerable != null)
            {
                foreach (string item in enumerable)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        yield return item;
                    }
                }
            }
        }
    }

    public Property2 ResolveDefault(string familyName, bool isBold, bool isItalic)
    {
        // Resolves against code point 32, the space character.
        return ResolveNamed(familyName, isBold, isItalic, 32);
    }

    /// <summary>
    /// Lazily yields substring-and-font pairs in text order. Characters the base font covers go
    /// into base-font runs. Other characters first try to stay in the current fallback run, then
    /// trigger TryResolve without the plain-style retry. Text accumulated while the current run has
    /// a null descriptor is skipped rather than yielded.
    /// </summary>
    public IEnumerable<KeyValuePair<string, Property2>> SplitRuns(string text, string familyName, bool isBold, bool isItalic)
    {
        Property2 font = Property2.Create(familyName, isBold, isItalic);
        // Looks up the base font's descriptor once, with code point -1. When that descriptor is
        // null, the base-font branch below is never taken.
        fontResolver.TryGetFont(font, -1, out FontDescriptor2 descriptor);
        // Only the first call seeds currentRun; later calls continue from the previous call's last
        // font.
        if (!currentRun.HasValue)
        {
            currentRun = new KeyValuePair<Property2, FontDescriptor2>(font, descriptor);
        }
        int start = 0;
        int length = 0;
        CodePointClasses.CodePointEnumerator enumerator = new CodePointClasses.CodePointEnumerator(text);
        while (enumerator.MoveNext())
        {
            int codePoint = enumerator.Current;
            // start and length are char offsets into text, advanced by the widths the enumerator
            // reports.
            int width = enumerator.GetCurrentWidth() + enumerator.GetPendingWidth();
            // Soft hyphen (U+00AD) and non-breaking hyphen (U+2011) are checked for coverage as
            // hyphen-minus (U+002D); the text itself is unchanged.
            if (codePoint == 173 || codePoint == 8209)
            {
                codePoint = 45;
            }
            // Variation selectors join the current run without a font check, as long as that run
            // has a descriptor.
            if (CodePointClasses.IsVariationSelector(codePoint) && currentRun.Value.Value != null)
            {
                length += width;
                continue;
            }
            // When the base font covers the character, it extends an existing base run; otherwise
            // it closes the current run and starts a base run.
            if (descriptor != null && descriptor.HasTable(codePoint, enumerator.GetPendingCodePoint()))
            {
                if (ReferenceEquals(currentRun.Value.Value, descriptor))
                {
                    length += width;
                    continue;
                }
                if (currentRun.Value.Value != null && length > 0)
                {
                    yield return new KeyValuePair<string, Property2>(text.Substring(start, length), currentRun.Value.Key);
                }
                start += length;
                length = width;
                currentRun = new KeyValuePair<Property2, FontDescriptor2>(font, descriptor);
                continue;
            }
            FontDescriptor2 current = currentRun.Value.Value;
            // Stays in the current fallback run when that run matches the requested style and
            // covers the character, so no new resolution is done for each such character.
            if (!ReferenceEquals(current, descriptor) && current != null && current.MatchesStyle(isBold, isItalic)
                && current.HasTable(codePoint, enumerator.GetPendingCodePoint()))
            {
                length += width;
                continue;
            }
            // Trace for "abx" where the base font lacks 'x': after 'a' and 'b', start=0 and
            // length=2. 'x' resolves to font F, so "ab" is yielded with the base key, start
            // becomes 2 and length 1, and F becomes the current run.
            if (TryResolve(font, codePoint, false, out KeyValuePair<Property2, FontDescriptor2> fallback))
            {
                if (currentRun.Value.Value != null && length > 0)
                {
                    yield return new KeyValuePair<string, Property2>(text.Substring(start, length), currentRun.Value.Key);
                }
                start += length;
                length = width;
                currentRun = fallback;
            }
            else
            {
                // No font can render the character, so it stays in the current run.
                length += width;
            }
        }
        // Flushes the final run, subject to the same null-descriptor rule as inside the loop.
        if (currentRun.Value.Value != null && length > 0)
        {
            yield return new KeyValuePair<string, Property2>(text.Substring(start, length), currentRun.Value.Key);
        }
    }
}

/// <summary>
/// Describes one face entry owned by a ChildObjectCollection. Its cached font and locked flag are
/// exposed only through IFormatState. Every setter first calls the owner's EnsureWritable, and any
/// change of source clears the cached font and the lock.
/// </summary>
internal sealed class ChildObject : IFormatState, IEquatable<IFormatState>
{
    /// <summary>
    /// Default range covering 0 to U+10FFFF. IsDefault compares against this exact array by
    /// reference, so a parsed full range does not count as default.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly CodePointRange[] AllCodePoints = new CodePointRange[1] { new CodePointRange(0, 1114111) };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ChildObjectCollection collection;

    /// <summary>
    /// Null matches any family; the root tag is stored as null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LanguageTag family;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double sizeAdjust;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CacheKey source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CodePointRange[] ranges;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontSelectionBase cachedFont;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isLocked;

    public ChildObject()
    {
        sizeAdjust = 1.0;
        source = CacheKey.Empty;
        ranges = AllCodePoints;
    }

    internal ChildObjectCollection GetOwner()
    {
        return collection;
    }

    public LanguageTag GetFamily()
    {
        return family;
    }

    public void SetFamily(LanguageTag value)
    {
        CheckWritable();
        // The root tag is normalized to null, so both forms match anything in FamilyMatches.
        if (ReferenceEquals(value, LanguageTag.GetRoot()))
        {
            value = null;
        }
        // Only an actual change invalidates the owner's cache.
        if (!ReferenceEquals(family, value))
        {
            family = value;
            collection?.InvalidateCache();
        }
    }

    public double GetSizeAdjust()
    {
        return sizeAdjust;
    }

    public void SetSizeAdjust(double value)
    {
        CheckWritable();
        // The value goes through CidFont.Validate by ref before it is stored.
        CidFont.Validate(ref value, ResourceStrings.ResolveString(1898188857));
        sizeAdjust = value;
    }

    public string GetSource()
    {
        return source.GetValue();
    }

    public void SetSource(string value)
    {
        CheckWritable();
        // A relative source resolves against the owner's base URI, and against a null base when
        // there is no owner. Null resets the source to CacheKey.Empty.
        source = ((value != null) ? CacheKey.Create(collection?.Owner.GetSource().GetBaseUri(), value) : CacheKey.Empty);
        cachedFont = null;
        isLocked = false;
    }

    /// <summary>
    /// Formats each range with a resource format string and joins the results with commas.
    /// </summary>
    public string GetUnicodeRange()
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < ranges.Length; i++)
        {
            CodePointRange range = ranges[i];
            stringBuilder.AppendFormat(NumberFormatInfo.InvariantInfo, ResourceStrings.ResolveString(1898188845), range.Start, range.End()).Append(',');
        }
        // Trims the trailing comma; an empty range list gives an empty string.
        if (stringBuilder.Length > 0)
        {
            StringBuilder stringBuilder2 = stringBuilder;
            int num = stringBuilder2.Length - 1;
            stringBuilder2.Length = num;
        }
        return stringBuilder.ToString();
    }

    public void SetUnicodeRange(string value)
    {
        CheckWritable();
        // Null throws ArgumentNullException. A malformed string throws FormatException from
        // parsing and leaves ranges unchanged.
        ranges = ParseUnicodeRanges(value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898188889)));
    }

    internal bool IsDefault()
    {
        // An entry is default only with no family, a size adjustment of exactly 1.0 and the shared
        // AllCodePoints array.
        if (family == null && sizeAdjust == 1.0)
        {
            return ranges == AllCodePoints;
        }
        return false;
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.CurrentCulture, ResourceStrings.ResolveString(1898188876), GetUnicodeRange(), GetSource(), GetSizeAdjust(), GetFamily());
    }

    /// <summary>
    /// Linear scan; an empty range list, parsed from an empty string, covers nothing.
    /// </summary>
    internal bool Covers(int codePoint)
    {
        for (int i = 0; i < ranges.Length; i++)
        {
            if (ranges[i].Contains(codePoint))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Re-resolves a relative source against the new owner's base URI and drops the cached state;
    /// an absolute source is kept as is.
    /// </summary>
    internal void SetOwner(ChildObjectCollection owner)
    {
        collection = owner;
        if (!source.IsAbsolute())
        {
            source = CacheKey.Create(collection?.Owner.GetSource().GetBaseUri(), source.GetValue());
            cachedFont = null;
            isLocked = false;
        }
    }

    /// <summary>
    /// Makes a shallow copy detached from any owner. A source resolved against a base URI is
    /// reduced to its raw value, so a later SetOwner can resolve it again. The ranges array is
    /// shared, but this class only replaces that array and never writes into it.
    /// </summary>
    internal ChildObject Clone()
    {
        ChildObject obj = (ChildObject)MemberwiseClone();
        obj.collection = null;
        if (obj.source.GetBaseUri() != (Uri)null)
        {
            obj.source = CacheKey.Create(null, source.GetValue());
            obj.cachedFont = null;
            obj.isLocked = false;
        }
        return obj;
    }

    private void CheckWritable()
    {
        collection?.EnsureWritable();
    }

    /// <summary>
    /// A null pattern matches anything, including null; a non-null pattern never matches a null
    /// value.
    /// </summary>
    internal static bool FamilyMatches(LanguageTag pattern, LanguageTag value)
    {
        if (pattern == null)
        {
            return true;
        }
        if (value == null)
        {
            return false;
        }
        return pattern.Matches(value);
    }

    /// <summary>
    /// Reads hex digits at index, skipping spaces before and after them. It returns false when no
    /// digit was read and leaves index past any trailing spaces. This method does no overflow
    /// check.
    /// </summary>
    internal static bool TryParseHex(string text, ref int index, out int value)
    {
        while (index < text.Length && text[index] == ' ')
        {
            index++;
        }
        int start = index;
        value = 0;
        while (index < text.Length)
        {
            int ch = text[index];
            if (ch >= 48 && ch <= 57)
            {
                value = value * 16 + (ch - 48);
                index++;
                continue;
            }
            // Setting bit 0x20 lowercases ASCII letters, so both 'A'-'F' and 'a'-'f' fall in
            // 97..102, and ch - 87 maps 'a' to 10.
            ch |= 32;
            if (ch < 97 || ch > 102)
            {
                break;
            }
            value = value * 16 + (ch - 87);
            index++;
        }
        bool result = index > start;
        while (index < text.Length && text[index] == ' ')
        {
            index++;
        }
        return result;
    }

    /// <summary>
    /// Parses comma-separated items written as X, X-Y, or X followed by '?' wildcards, in the
    /// manner of CSS unicode-range. Examples: "4??" gives 0x400-0x4FF, and "20-7E" gives 0x20-0x7E.
    /// The for-loop increment steps over each comma, so a trailing comma is accepted. A space after
    /// '?' wildcards is rejected.
    /// </summary>
    private static CodePointRange[] ParseUnicodeRanges(string text)
    {
        List<CodePointRange> list = new List<CodePointRange>(3);
        for (int i = 0; i < text.Length; i++)
        {
            if (!TryParseHex(text, ref i, out var first))
            {
                throw new FormatException(ResourceStrings.ResolveString(1898188947));
            }
            int last = first;
            if (i < text.Length)
            {
                if (text[i] == '?')
                {
                    do
                    {
                        // Each '?' shifts one hex digit in, as 0 on the low bound and F on the
                        // high one: 4 becomes 0x40 to 0x4F.
                        first *= 16;
                        last = last * 16 + 15;
                        i++;
                    }
                    while (i < text.Length && text[i] == '?' && last <= 1114111);
                }
                else if (text[i] == '-')
                {
                    i++;
                    if (!TryParseHex(text, ref i, out last))
                    {
                        throw new FormatException(ResourceStrings.ResolveString(1898188947));
                    }
                }
            }
            // Rejects reversed ranges, anything past U+10FFFF, and any item followed by something
            // other than a comma or the end of the string.
            if (first > last || last > 1114111 || (i < text.Length && text[i] != ','))
            {
                throw new FormatException(ResourceStrings.ResolveString(1898188947));
            }
            list.Add(new CodePointRange(first, last));
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns the source field by reference, so callers can update the key in place.
    /// </summary>
    ref CacheKey IFormatState.GetFlagsRef()
    {
        return ref source;
    }

    FontSelectionBase IFormatState.GetPaint()
    {
        return cachedFont;
    }

    void IFormatState.SetPaint(FontSelectionBase value)
    {
        cachedFont = value;
    }

    bool IFormatState.IsLocked()
    {
        return isLocked;
    }

    void IFormatState.SetLocked(bool value)
    {
        isLocked = value;
    }

    bool IFormatState.IsHidden()
    {
        // Entries are never reported as hidden.
        return false;
    }

    bool IEquatable<IFormatState>.Equals(IFormatState other)
    {
        return CacheHelper.AreEqual(this, other);
    }

    /// <summary>
    /// Stores a start and an unsigned span. Contains needs a single unsigned comparison because
    /// code points below Start wrap to large values: with Start 0x20 and Span 0x5E, 0x1F gives -1,
    /// which as uint exceeds Span.
    /// </summary>
    private readonly struct CodePointRange
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int Start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly uint Span;

        internal CodePointRange(int start, int end)
        {
            Start = start;
            Span = (uint)(end - start);
        }

        internal int End()
        {
            return Start + (int)Span;
        }

        internal bool Contains(int codePoint)
        {
            return (uint)(codePoint - Start) <= Span;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, ResourceStrings.ResolveString(1898188811), Start, End());
        }
    }
}

/// <summary>
/// Fail never returns normally: after passing the exception to Parsing and reporting a
/// resource-named error at position 0, 0, it throws a new InvalidOperationException that does not
/// carry the original exception.
/// </summary>
internal sealed class ErrorHandler
{
    public static void Fail(Exception exception)
    {
        Parsing.HandleException(exception);
        ServiceLocator.GetCurrent().ReportError(ResourceStrings.ResolveString(1898367046), 0, 0);
        throw new InvalidOperationException();
    }
}
