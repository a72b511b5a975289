/*
 * Maps font requests to resolver objects. Installed fonts get one resolver per font name, and font
 * files get one per URI, with the fragment counted as part of the URI. Resolve first checks its
 * own dictionaries, then the optional parent cache, whose result is stored locally, and only then
 * builds a new resolver. A cached resolver for which axrg() is true is replaced by a new one built
 * from it. DisposeEntries and ResetEntries visit every entry in both dictionaries. The static
 * width tables are shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// A cache that ensures single font resolver instances for each unique font.
/// Threading: Not thread-safe.
/// </summary>
internal sealed class ResourceCache2
{
    private readonly PdfDocument2 factory;
    private readonly ResourceCache2 parent;

    private readonly Dictionary<string, CharacterRunResolver> installedFontsCache = new Dictionary<string, CharacterRunResolver>();
    private readonly Dictionary<Uri, anc> fontFiles = new Dictionary<Uri, anc>(UriFragmentComparer.Instance);

    private bool isDisposed;

    public ResourceCache2(PdfDocument2 factory, ResourceCache2 parent = null)
    {
        this.factory = factory;
        this.parent = parent;
    }

    public bool IsDisposed() => isDisposed;

    internal void SetDisposed(bool value) => isDisposed = value;

    // For each standard font, a map from character to advance width per 1000 font units.
    static Dictionary<char, int>[] charactersAdvanceWidthsPer1000Cache = new Dictionary<char, int>[15];
    /// <summary>
    /// Builds the width map once per Standard14Font value and stores it in the 15-slot static
    /// array, using the enum's integer value as the index. Each width is the summed horizontal
    /// value times 1000, rounded; for example 0.2784 becomes 278.
    /// </summary>
    private static Dictionary<char, int> GetAdvanceWidthsPer1000(Standard14Font installedFontStyle, FontEffectCollection installedFontCharactersAdvanceWidthsPer1000)
    {
        int i = (int) installedFontStyle;
        var dict = charactersAdvanceWidthsPer1000Cache[i];

        if (dict == null)
            charactersAdvanceWidthsPer1000Cache[i] = dict = installedFontCharactersAdvanceWidthsPer1000.ToDictionary(x => (char) x.Key, x => (int) Math.Round(x.Value.SumHorizontal() * 1000d));

        return dict;
    }

    /// <summary>
    /// A non-null glyphRun is looked up by label. If the label is neither cached, inherited from a
    /// parent, nor a known kind, control falls through to the file lookup, which reads from
    /// lineRun.
    /// </summary>
    public ModuleInfo Resolve(TextRun3? glyphRun, CmapTable lineRun)
    {
        if (glyphRun != null)
        {
            var fontName = glyphRun.GetLabel();

            if (installedFontsCache.TryGetValue(fontName, out var resolver))
            {
                if (resolver.axrg()) installedFontsCache[fontName] = resolver = new CharacterRunResolver(resolver); // Keep new instance in dictionary.
                return resolver;
            }

            // Fonts missing from this cache are taken from the parent cache and then kept here.
            if (parent != null)
            {
                // With a parent, every uncached name is delegated to it, and the result is cast to
                // CharacterRunResolver.
                installedFontsCache.Add(fontName, resolver = (CharacterRunResolver) parent.Resolve(glyphRun, lineRun));
                return resolver;
            }

            // Known kinds get a resolver built from the kind plus a width table derived from the
            // glyph run's style.
            if (KindLookup.TryGetKind(fontName, out var fontFamilyEnum))
            {
                installedFontsCache.Add(fontName, resolver = new CharacterRunResolver(gub.blsk(fontFamilyEnum), GetAdvanceWidthsPer1000(fontFamilyEnum, glyphRun.GetStyle())));
                return resolver;
            }
        }

        var fileUri = lineRun.mjk().ysm();
        if (!fontFiles.TryGetValue(fileUri, out var fau))
        {
            // With a parent, the file resolver comes from the parent. Otherwise a new one is built
            // from the line run's data and this cache's factory.
            fontFiles.Add(fileUri, fau = parent != null ? (anc) parent.Resolve(glyphRun, lineRun) : new anc(lineRun.mlr(), factory));
        }
        else if (fau.axrg())
        {
            fontFiles[fileUri] = fau = new anc(fau); // Keep new instance in dictionary.
        }

        return fau;
    }

    public FontObject ResolveResult(FontDescriptor3 descriptor)
    {
        var runSingle = FaceUtilities.btkk(descriptor);
        // A valid result that has no label is replaced by the result for a fixed fallback
        // descriptor before resolving.
        if (runSingle.IsValid() && runSingle.GetLabel() == null)
            runSingle = FaceUtilities.btkk(new FontDescriptor3(ResourceStrings.GetString(-1865300480)));

        return (runSingle.IsValid()
            ? Resolve((TextRun3) runSingle, null)
            : Resolve(null, (CmapTable) runSingle)).BuildAllRuns();
    }

    public ModuleInfo Resolve(FontDescriptor3 descriptor)
    {
        var runSingle = FaceUtilities.btkk(descriptor);
        return runSingle.IsValid()
            ? Resolve((TextRun3) runSingle, null)
            : Resolve(null, (CmapTable) runSingle);
    }

    public void DisposeEntries()
    {
        // Once SetDisposed(true) has been called, flushing is skipped. ResetEntries has no such
        // guard.
        if (IsDisposed()) return;

        foreach (var entry in installedFontsCache) entry.Value.FlushPendingRuns();
        foreach (var entry in fontFiles) entry.Value.FlushPendingRuns();
    }

    public void ResetEntries()
    {
        foreach (var entry in installedFontsCache) entry.Value.ResetLayouts();
        foreach (var entry in fontFiles) entry.Value.ResetLayouts();
    }

    private sealed class UriFragmentComparer : IEqualityComparer<Uri>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly UriFragmentComparer Instance = new UriFragmentComparer();

        /// <summary>
        /// Uri equality ignores the fragment, so Fragment is compared separately. This keeps
        /// different fragments of one file as separate entries.
        /// </summary>
        public bool Equals(Uri x, Uri y) => x == y && x.Fragment == y.Fragment;

        public int GetHashCode(Uri obj)
        {
            // The fragment hash is XORed in so that URIs differing only by fragment tend to spread
            // across buckets. URIs that are equal with equal fragments still produce the same
            // hash.
            var hashCode = obj.GetHashCode();

            var fragment = obj.Fragment;
            if (!string.IsNullOrEmpty(fragment))
                hashCode ^= fragment.GetHashCode();

            return hashCode;
        }
    }
}
