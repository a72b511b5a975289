/*
 * Resolves fonts through one shared FontManager instance whose memo caches map font keys,
 * candidates, typeface keys and URIs to faces, sources, typefaces, font sets and font files. The
 * default font set is built lazily under a lock from an embedded assembly source, the
 * configurator's sources and any custom font URIs, and the fallback and default faces are derived
 * from it. Static entry points read the current instance on each call. SetCustomFontUris and Reset
 * drop only the default set, while ClearCaches swaps in a new instance and releases the typefaces
 * held by the old one. Font set and font file creation can redirect to a base URI and recurse
 * through the same caches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed partial class FontManager
{
    /// <summary>
    /// The array is only ever replaced whole, never changed in place. It is volatile so that
    /// EnsureInitialized reads the latest array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static volatile Uri[] customFontUris = Array.Empty<Uri>();

    /// <summary>
    /// ClearCaches replaces this instance. A caller that already read the old instance keeps
    /// working against the old caches.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static volatile FontManager instance = new FontManager();

    public static Uri[] GetCustomFontUris() =>
        customFontUris;

    /// <summary>
    /// A null argument stores an empty array. Every item is checked before anything is stored, so a
    /// null or rejected URI throws ArgumentException and leaves the previous URIs in place.
    /// </summary>
    public static void SetCustomFontUris(Uri[] a)
    {
        if(a != null)
        {
            foreach(var uri in a)
            {
                if(uri == null)
                    throw new ArgumentException(StringResources.GetString(1104275072));

                if(!UriHelper.TryGetFilePath(uri))
                    throw new ArgumentException(ExceptionMessages.FontSource_ValueContainsInvalidItem(uri));
            }

            customFontUris = a;
        }
        else
            customFontUris = Array.Empty<Uri>();

        // Only the default font set and its faces are dropped, so the next lookup rebuilds them
        // with the new URIs. Caches keyed by URI or font key keep their entries.
        instance.Reset();
    }

    private readonly MemoCache<FontKey, FontKey[]> fallbackGlyphsCache;

    private readonly MemoCache<FontKey, FontKey> fallbackGlyphCache;

    private readonly MemoCache<FontKey, FontFace> faceCache;

    private readonly MemoCache<FontCandidate, FontSource> sourceCache;

    private readonly MemoCache<Uri, CandidateGroupSet> fontSetCache;

    private readonly MemoCache<Uri, FontFile2> fontFileCache;

    private readonly FontProvider systemProvider;

    private readonly FontProvider assemblyProvider;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object syncRoot;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CandidateGroupSet defaultFontSet;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontFace fallbackFace;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontFace defaultFace;

    private FontManager()
    {
        // The two fallback caches compare keys with FontKeyComparer, so keys match on family name
        // and URI only. The other caches use their key types' default equality.
        fallbackGlyphsCache = new MemoCache<FontKey, FontKey[]>(50, 0, 1024, 1024, null, FontKeyComparer.Instance, null);
        fallbackGlyphCache = new MemoCache<FontKey, FontKey>(50, 0, 1024, 1024, null, FontKeyComparer.Instance, null);
        faceCache = new MemoCache<FontKey, FontFace>(50, 0, 1024, 1024, null, null, null);
        sourceCache = new MemoCache<FontCandidate, FontSource>(50, 0, 1024, 1024, null, null, null);
        typefaceCache = new MemoCache<TypefaceKey, CachedTypeface>(50, 0, 1024, 1024, null, null, null);
        fontSetCache = new MemoCache<Uri, CandidateGroupSet>(50, 0, 128, 128, null, null, null);
        // The file cache passes int.MaxValue where the others pass 1024. Its eviction callback
        // releases the typefaces held by a face or by every face of a collection.
        fontFileCache = new MemoCache<Uri, FontFile2>(50, 0, int.MaxValue, 1024, null, null, static file =>
        {
            if(file is FontFaceBase face)
                face.ReleaseTypeface();
            else if(file is FontCollection collection)
                collection.ReleaseTypefaces();
        });

        systemProvider = new SystemFontProvider();
        assemblyProvider = new AssemblyResolver();

        syncRoot = new object();
    }

    private CandidateGroupSet GetFontSet()
    {
        EnsureInitialized();

        return defaultFontSet;
    }

    private FontFace GetFallbackFace()
    {
        EnsureInitialized();

        return fallbackFace;
    }

    private FontFace GetDefaultFace()
    {
        EnsureInitialized();

        return defaultFace;
    }

    internal static FontFace GetFallbackFontSetStatic() =>
        instance.GetFallbackFace();

    public static FontFace GetDefaultFontSetStatic() =>
        instance.GetDefaultFace();

    /// <summary>
    /// Double-checked locking. The unlocked test is the fast path, and the second test inside the
    /// lock keeps two threads from building the set twice. defaultFontSet is stored last, after
    /// both faces, and acts as the initialized flag.
    /// </summary>
    private void EnsureInitialized()
    {
        if(defaultFontSet == null)
        {
            lock(syncRoot)
            {
                if(defaultFontSet == null)
                {
                    // The embedded source of this assembly is always the first entry. The capacity
                    // allows for it, one more entry and each custom URI.
                    var sources = new List<UriItemCollection>(2 + customFontUris.Length) { GetAssemblyFontSource(typeof(FontManager).Assembly, StringResources.GetString(1104275681)) };
                    int i;
                    var configurator = FontConfigurator.GetCurrent();
                    sources.AddRange(configurator.GetConfiguredSources());
                    // The volatile field is read once, so a concurrent SetCustomFontUris cannot
                    // swap the array while the loop runs.
                    var uris = customFontUris;
                    for(i = 0; i < uris.Length; i++)
                        sources.Add(CreateSourceItems(uris[i]));
                    // A count of 1 means only the embedded source was added. In that case the
                    // entry assembly's file is added as a source with no fonts, or, when it has no
                    // location, the entry assembly's embedded source with an empty path.
                    if(sources.Count == 1)
                    {
                        var location = AppDomainUtility.GetEntryAssemblyLocation();
                        if(location != null)
                            sources.Add(new UriItemCollection(UriFactory.FromFilePath(location), Array.Empty<FontBase>()));
                        else
                            sources.Add(GetAssemblyFontSource(AssemblyResolver.ResolveEntryAssembly(), string.Empty));
                    }
                    var fontSet = new CandidateGroupSet(sources);
                    fallbackFace = configurator.CreateFallbackFace(fontSet);
                    defaultFace = configurator.CreateDefaultFace(fontSet);
                    defaultFontSet = fontSet;
                }
            }
        }
    }

    /// <summary>
    /// Taking the same lock as EnsureInitialized keeps these fields from being cleared while a
    /// build is half done.
    /// </summary>
    private void Reset()
    {
        lock(syncRoot)
        {
            defaultFontSet = null;
            fallbackFace = null;
            defaultFace = null;
        }
    }

    /// <summary>
    /// The old file cache's values are captured before the instance is swapped. New lookups then
    /// start on empty caches while the old files' typefaces are released, and Skia's global font
    /// cache is purged last.
    /// </summary>
    public static void ClearCaches()
    {
        FontFaceBase.PendingReaper?.Purge();

        ICollection<FontFile2> files = ((IDictionary<Uri, FontFile2>)instance.fontFileCache).Values;

        instance = new FontManager();

        foreach(var file in files)
        {
            if(file is FontFaceBase face)
                face.ReleaseTypeface();
            else if(file is FontCollection collection)
                collection.ReleaseTypefaces();
        }

        SKGraphics.PurgeFontCache();
    }

    /// <summary>
    /// Keys whose URI is a FontCacheEntry skip the cache and resolve on every call. Other keys are
    /// memoized by family name and URI, with count passed as state.
    /// </summary>
    internal static FontKey[] ResolveFallbackGlyphs(FontKey key, int count)
    {
        if(key.GetUri() is FontCacheEntry)
            return FontKey.ResolveFallback(key, count);

        return instance.fallbackGlyphsCache.GetOrAdd<int>(key, FontKey.ResolveFallback, count);
    }

    internal static FontKey ResolveFallbackGlyph(FontKey key)
    {
        if(key.GetUri() is FontCacheEntry)
            return FontKey.ResolveFallback(key, (object)null);

        return instance.fallbackGlyphCache.GetOrAdd<object>(key, FontKey.ResolveFallback, null);
    }

    internal static FontFace FindFontFace(FontKey key) =>
        instance.faceCache.GetOrAdd<object>(key, CreateFace, null);

    internal static FontSource ResolveTypeface(FontCandidate candidate) =>
        instance.sourceCache.GetOrAdd<object>(candidate, FindSource, null);

    internal static CachedTypeface FindFontByLocator(TypefaceKey key) =>
        instance.typefaceCache.GetOrAdd<object>(key, CreateTypeface, null);

    /// <summary>
    /// With useDefaultSet the URI is ignored and the default set is used. Otherwise ResolvePartUri
    /// may rewrite familyName through ref. A null set gives an empty array, and otherwise each
    /// enumerated face becomes one family keyed by the given uri, the face's family name and
    /// familyName.
    /// </summary>
    public static TFontFamily[] LoadFontFamilies<TFontFamily>(Uri uri, string familyName, bool useDefaultSet,
        Func<FontKey, FontFace, TFontFamily> createFamily)
        where TFontFamily : FontSource2
    {
        var fontSet = instance.GetOrCreateFontSet(useDefaultSet ? null : UriHelper.ResolvePartUri(uri, ref familyName), null);

        if(fontSet == null)
            return Array.Empty<TFontFamily>();

        var families = new TFontFamily[fontSet.Count];

        int n = 0;
        FontFace face;
        using(var enumerator = fontSet.GetFaceEnumerator())
        {
            while(enumerator.MoveNext())
            {
                face = enumerator.Current;
                families[n++] = createFamily(FontKey.Create(uri, face.GetKey().GetFamilyName(), familyName), face);
            }
        }

        return families;
    }

    internal static CandidateGroupSet GetFontSetForUri(Uri uri)
    {
        string familyName = null;

        return instance.GetOrCreateFontSet(UriHelper.ResolvePartUri(uri, ref familyName), null);
    }

    /// <summary>
    /// A non-null URI goes through fontSetCache, passing items on as CreateFontSet's state. A null
    /// URI falls back to the lazily built default set.
    /// </summary>
    private CandidateGroupSet GetOrCreateFontSet(Uri uri, UriItemCollection items)
    {
        if(uri != null)
            return fontSetCache.GetOrAdd(uri, CreateFontSet, items);
        else
            return GetFontSet();
    }

    /// <summary>
    /// This is a lazy iterator, so nothing is loaded until it is enumerated. Sources that produce
    /// no file are skipped. When IsSystemFace is true, the file is treated as a collection and each
    /// face of known format is yielded. Any face or file of unknown format is dropped without an
    /// error.
    /// </summary>
    internal static IEnumerable<FontFile2> EnumerateFontFiles(IEnumerable<FontBase> sources)
    {
        foreach(var source in sources)
        {
            var file = GetFontFile(source.GetUri(), source);

            if(file == null)
                continue;

            if(file.IsSystemFace())
            {
                var collection = (FontCollection)file;
                for(int i = 0, count = collection.GetFaceCount(); i < count; i++)
                {
                    var face = collection[i];
                    if(face.GetFormat() != FontFormat.Unknown)
                        yield return face;
                }
            }
            else if(file.GetFormat() != FontFormat.Unknown)
                yield return file;
        }
    }

    /// <summary>
    /// For a FontCacheEntry, the file comes from the override source if one is set, else from its
    /// source, and the cache is bypassed.
    /// </summary>
    private static FontFile2 GetFontFile(Uri uri, FontBase font)
    {
        if(uri is FontCacheEntry entry)
            return (entry.HasOverride() ? entry.GetOverride() : entry.GetSource()).GetFontFile();

        return instance.fontFileCache.GetOrAdd(uri, CreateFontFile, font);
    }

    internal static UriItemCollection GetAssemblyFontSource(Assembly assembly, string path) =>
        instance.CreateSourceItems(UriHelper.CreatePartUri(AssemblyLocation.From(assembly).Combine(path)));

    /// <summary>
    /// Returns null when TryGetFilePath rejects the URI. Otherwise isSystem picks the system
    /// provider or the assembly resolver.
    /// </summary>
    private UriItemCollection CreateSourceItems(Uri uri)
    {
        bool isSystem;
        string path;
        if(!UriHelper.TryGetFilePath(uri, out isSystem, out path))
            return null;

        return (isSystem ? systemProvider : assemblyProvider).ResolveDescriptor(path);
    }

    /// <summary>
    /// A URI that TryGetFilePath rejects can still load as a local file if IsFontFilePath accepts
    /// its local path.
    /// </summary>
    private FontBase CreateFontBase(Uri uri)
    {
        bool isSystem;
        string path;
        if(!UriHelper.TryGetFilePath(uri, out isSystem, out path))
            return !FontProvider.IsFontFilePath(uri.LocalPath) ? null : new LocalFontFile(uri);
        else
            return (isSystem ? systemProvider : assemblyProvider).ResolveProvider(path);
    }

    /// <summary>
    /// Tries the key's entries in order and stops at the first that yields a family. For example,
    /// with three entries where only the second resolves, the third is never tried. Returns null if
    /// none resolves.
    /// </summary>
    private static FontFace CreateFace(FontKey key, object state)
    {
        FontFace face = null;
        for(int i = 0, count = key.GetCount(); face == null && i < count; i++)
            face = FindSource(key[i], FaceProperties.Default)?.GetFamily();

        return face;
    }

    private static FontSource FindSource(FontCandidate candidate, object state)
    {
        FontSource source = null;
        FontKey key = candidate.GetKey();
        for(int i = 0, count = key.GetCount(); source == null && i < count; i++)
            source = FindSource(key[i], candidate.GetProperties());

        return source;
    }

    /// <summary>
    /// A key that is not resolvable returns null without touching any cache.
    /// </summary>
    internal static FontSource FindSource(FontKey key, FaceProperties properties)
    {
        if(key.IsResolvable())
            return instance.GetOrCreateFontSet(key.GetUri(), null)?.FindSource(key.GetFamilyName(), properties);

        return null;
    }

    /// <summary>
    /// Throws FormatException when the file cannot be loaded or has an unknown format. The face
    /// index from the key selects a face only when the file is a collection. The stream is unpinned
    /// once the typeface has been built.
    /// </summary>
    private static CachedTypeface CreateTypeface(TypefaceKey key, object state)
    {
        Uri uri = key.GetLocation(out int faceIndex);
        FontFile2 file = GetFontFile(uri, null) ?? throw new FormatException(ExceptionMessages.FontSource_CouldNotBeLoaded(uri));

        if(file.IsSystemFace())
            file = ((FontCollection)file)[faceIndex];

        if(file.GetFormat() == FontFormat.Unknown)
            throw new FormatException(ExceptionMessages.FontSource_ContainsNoFaces(uri));

        var typeface = new CachedTypeface(key, -1, (FontFaceBase)file);
        file.GetStream().SetPinned(false);

        return typeface;
    }

    /// <summary>
    /// A relative URI is resolved against the default set's base URI, which first builds the
    /// default set. When the items report a different base URI, the call recurses through
    /// GetOrCreateFontSet, so the set is also cached under that base URI.
    /// </summary>
    private static CandidateGroupSet CreateFontSet(Uri uri, UriItemCollection items)
    {
        if(!uri.IsAbsoluteUri)
            uri = new Uri(instance.GetFontSet().GetBaseUri(), uri);

        try
        {
            if(items == null)
                items = instance.CreateSourceItems(uri);

            if(items == null)
                return null;
            else if(uri != items.GetBaseUri())
                return instance.GetOrCreateFontSet(items.GetBaseUri(), items);
            else
                return new CandidateGroupSet(new[] { items });
        }
        catch(Exception ex)
        {
            // Only exceptions that IsFatal flags are rethrown. Any other failure becomes null, so
            // a broken source just fails to resolve.
            if(ExceptionExtensions.IsFatal(ex))
                throw;

            return null;
        }
    }

    /// <summary>
    /// This mirrors CreateFontSet: when the font reports a different URI, the lookup is redirected
    /// through GetFontFile under that URI, and non-fatal errors become null.
    /// </summary>
    private static FontFile2 CreateFontFile(Uri uri, FontBase font)
    {
        try
        {
            if(font == null)
                font = instance.CreateFontBase(uri);
            if(font == null)
                return null;
            else if(uri != font.GetUri())
                return GetFontFile(font.GetUri(), font);
            else
                return FontFileFactory.Create(font);
        }
        catch(Exception ex)
        {
            if(ExceptionExtensions.IsFatal(ex))
                throw;

            return null;
        }
    }

    internal static CustomFontFamily[] GetFontFamilyList() =>
        instance.GetFontSet().Families;

    internal static CandidateGroupSet GetFontSetSnapshot() =>
        instance.GetFontSet();

    internal static DefaultItem FindFontFamilyByName(string name) =>
        instance.GetFontSet().FindFamily(name);

    internal static CachedTypeface FindFontByNameAndStyle(string name, FontPanose panose) =>
        instance.GetFontSet().FindTypeface(name, panose);

    /// <summary>
    /// Other parts of a FontKey are ignored, so keys that differ only there share one fallback
    /// cache entry.
    /// </summary>
    private sealed class FontKeyComparer : IEqualityComparer<FontKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly FontKeyComparer Instance = new FontKeyComparer();

        private FontKeyComparer()
        {
        }

        public bool Equals(FontKey a, FontKey b) =>
            a.GetFamilyName() == b.GetFamilyName()
                && a.GetUri() == b.GetUri();

        /// <summary>
        /// A key with neither URI nor name hashes as Finish(1). With only a URI the value is
        /// Finish(1 + Mix(uriHash)). With both it is Finish(Mix(1 + Mix(uriHash)) + nameHash).
        /// </summary>
        public int GetHashCode(FontKey key)
        {
            int hash = 1;
            if(key.GetUri() != null)
                hash += HashCombiner.Mix(key.GetUri().GetHashCode());
            if(key.GetFamilyName() != null)
                hash = HashCombiner.Mix(hash) + key.GetFamilyName().GetHashCode();

            return HashCombiner.Finish(hash);
        }
    }
}
