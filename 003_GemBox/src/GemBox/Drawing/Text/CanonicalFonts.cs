/*
 * Maps font family, typeface and glyph typeface identifiers to shared canonical objects and loads
 * font files, storing each step's result in a ConcurrentCache owned by one static instance. The
 * static members forward to that instance, so Reset swaps in a fresh instance whose caches all
 * start empty. System fonts are gathered lazily under a lock: the embedded standard fonts, the
 * platform font directories and every SystemBaseUris entry are merged into one
 * CanonicalFontFamilyCollection, and the null and default fallback families are chosen from it. A
 * lookup goes from a family identifier to the collection at its location, then to the closest
 * typeface by name and axes; glyph typefaces go from a font URI to a deserialized font face.
 */
using GemBox.Caching;
using GemBox.Collections;
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Fonts.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Drawing.Text
{
    internal sealed class CanonicalFonts
    {
        /// <summary>
        /// Null until InitializeSystem builds the collection; a non-null value is the check that
        /// marks system initialization complete.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CanonicalFontFamilyCollection systemFontFamilies;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CanonicalFontFamily nullFontFamily;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CanonicalFontFamily defaultFallbackFontFamily;

        /// <summary>
        /// Static, so it outlives Reset; each new instance reads it when building its system
        /// collection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static volatile Uri[] systemBaseUris = Empty<Uri>.Array;

        /// <summary>
        /// Replaced as a whole by Reset; every static lookup reads this field, so a reset discards
        /// every cache in one assignment.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static volatile CanonicalFonts instance = new CanonicalFonts();

        /// <summary>
        /// Uses FontFamilyIdentifierEqualityComparer, so keys match on family name and base URI
        /// only.
        /// </summary>
        private readonly ConcurrentCache<FontFamilyIdentifier, FontFamilyIdentifier[]> canonicalFontFamilyIdentifiersCache =
            new ConcurrentCache<FontFamilyIdentifier, FontFamilyIdentifier[]>(50, 0, 1024, 1024, capacityFactor: null, FontFamilyIdentifierEqualityComparer.Instance);

        private readonly ConcurrentCache<FontFamilyIdentifier, FontFamilyIdentifier> canonicalFontFamilyIdentifierCache =
            new ConcurrentCache<FontFamilyIdentifier, FontFamilyIdentifier>(50, 0, 1024, 1024, capacityFactor: null, FontFamilyIdentifierEqualityComparer.Instance);

        private readonly ConcurrentCache<FontFamilyIdentifier, CanonicalFontFamily> canonicalFontFamilyCache =
            new ConcurrentCache<FontFamilyIdentifier, CanonicalFontFamily>(50, 0, 1024, 1024);

        private readonly ConcurrentCache<TypefaceIdentifier, CanonicalTypeface> canonicalTypefaceCache =
            new ConcurrentCache<TypefaceIdentifier, CanonicalTypeface>(50, 0, 1024, 1024);

        private readonly ConcurrentCache<GlyphTypefaceIdentifier, CanonicalGlyphTypeface> canonicalGlyphTypefaceCache =
            new ConcurrentCache<GlyphTypefaceIdentifier, CanonicalGlyphTypeface>(50, 0, 1024, 1024);

        private readonly ConcurrentCache<Uri, CanonicalFontFamilyCollection> canonicalFontFamilyCollectionCache =
            new ConcurrentCache<Uri, CanonicalFontFamilyCollection>(50, 0, 128, 128);

        /// <summary>
        /// Reset reads this cache's values to release HarfBuzz state on fonts loaded before the
        /// reset.
        /// </summary>
        private readonly ConcurrentCache<Uri, Fonts.Font> fontCache =
            new ConcurrentCache<Uri, Fonts.Font>(50, 0, int.MaxValue, 1024);

        /// <summary>
        /// GetFontFiles and GetFontFile pick between these two containers using the isFileLocal
        /// flag from FontUriHelper.IsEnumerable.
        /// </summary>
        private readonly FontFileContainer fileLocalFontFileContainer = new FileLocalFontFileContainer();
        private readonly FontFileContainer packApplicationFontFileContainer = new PackApplicationFontFileContainer();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // NOTE: It's used as a lock object.
        private readonly object lockObj = new object();

        public static Uri[] SystemBaseUris
        {
            get { return systemBaseUris; }
            // Every element is checked before anything is assigned, so a null or non-enumerable
            // entry throws and the previous value stays; assigning null stores an empty array.
            set
            {
                if (value is not null)
                {
                    foreach (var systemBaseUri in value)
                    {
                        if (systemBaseUri == null)
                            throw new ArgumentException("System base URI is null.");
                        else if (!FontUriHelper.IsEnumerable(systemBaseUri))
                            throw new ArgumentException(Messages.SystemBaseUriIsNotEnumerable(systemBaseUri));
                    }

                    systemBaseUris = value;
                }
                else
                {
                    systemBaseUris = Empty<Uri>.Array;
                }

                // Only the system collection and its two selected families are discarded; the next
                // access rebuilds them from the new URIs, and entries already in the other caches
                // stay.
                instance.ResetSystem();
            }
        }

        private CanonicalFonts()
        {
        }

        /// <summary>
        /// Every read goes through InitializeSystem first, so the collection is built on first use.
        /// </summary>
        private CanonicalFontFamilyCollection SystemFontFamilies
        {
            get
            {
                InitializeSystem();
                return systemFontFamilies;
            }
        }

        private CanonicalFontFamily NullFontFamilyInstance
        {
            get
            {
                InitializeSystem();
                return nullFontFamily;
            }
        }

        internal static CanonicalFontFamily NullFontFamily => instance.NullFontFamilyInstance;

        private CanonicalFontFamily DefaultFallbackFontFamilyInstance
        {
            get
            {
                InitializeSystem();
                return defaultFallbackFontFamily;
            }
        }

        public static CanonicalFontFamily DefaultFallbackFontFamily => instance.DefaultFallbackFontFamilyInstance;

        /// <summary>
        /// Double-checked lock: the outer null test skips locking once the collection exists, and
        /// the inner test stops a second thread that waited on the lock from rebuilding it.
        /// </summary>
        private void InitializeSystem()
        {
            if (systemFontFamilies is null)
                lock (lockObj)
                    if (systemFontFamilies is null)
                    {
                        // The embedded StandardFonts directory always comes first; capacity is a
                        // starting size only, for example two base URIs give 4, and the list grows
                        // if the platform provider returns more directories.
                        var systemFontDirectories = new List<FontDirectory>(2 + systemBaseUris.Length)
                        {
                            GetAssemblyFontFiles(typeof(CanonicalFonts).Assembly, "StandardFonts/"),
                        };

                        var systemFontsProvider = SystemFontsProvider.Create();
                        systemFontDirectories.AddRange(systemFontsProvider.GetDirectories());

                        foreach (var systemBaseUri in systemBaseUris)
                            systemFontDirectories.Add(GetFontFiles(systemBaseUri));

                        // A count of 1 means the platform gave no directories and no
                        // SystemBaseUris were set, so one more directory is added: the current
                        // directory with an empty file list, or else the application assembly's
                        // root resources.
                        if (systemFontDirectories.Count == 1)
                        {
                            var currentDirectory = SystemFallbackFontsProvider.GetCurrentDirectory();

                            if (currentDirectory is not null)
                                systemFontDirectories.Add(new FontDirectory(UriHelper.CreateFileUri(currentDirectory), Empty<FontFile>.Array));
                            else
                                systemFontDirectories.Add(GetAssemblyFontFiles(PackApplicationFontFileContainer.ApplicationAssembly, string.Empty));
                        }

                        var familyCollection = new CanonicalFontFamilyCollection(systemFontDirectories);

                        // Both families are selected from the finished collection before it is
                        // published.
                        nullFontFamily = systemFontsProvider.SelectNullFontFamily(familyCollection);
                        defaultFallbackFontFamily = systemFontsProvider.SelectDefaultFallbackFontFamily(familyCollection);

                        // Assigned last, because a non-null systemFontFamilies is what lets other
                        // callers skip initialization.
                        systemFontFamilies = familyCollection;
                    }
        }

        /// <summary>
        /// Takes the same lock as InitializeSystem so that a reset and a rebuild cannot run at the
        /// same time.
        /// </summary>
        private void ResetSystem()
        {
            lock (lockObj)
            {
                systemFontFamilies = null;

                nullFontFamily = null;
                defaultFallbackFontFamily = null;
            }
        }

        /// <summary>
        /// Fonts are read from the old instance before it is replaced; each glyph font or
        /// collection font then has its HarfBuzz state reset, and other font kinds are skipped.
        /// </summary>
        public static void Reset()
        {
            var values = ((IDictionary<Uri, Fonts.Font>)instance.fontCache).Values;
            instance = new CanonicalFonts();

            foreach (var font in values)
            {
                if (font is GlyphFont glyphFont)
                    glyphFont.ResetHarfBuzz();
                else if (font is CollectionGlyphFont collectionFont)
                    collectionFont.ResetHarfBuzz();
            }
        }

        internal static FontFamilyIdentifier[] GetCanonicalFontFamilyIdentifiers(FontFamilyIdentifier friendlyId, int tokenCount) =>
            instance.canonicalFontFamilyIdentifiersCache.GetOrAdd(friendlyId, FontFamilyIdentifier.CreateCanonical, tokenCount);

        internal static FontFamilyIdentifier GetCanonicalFontFamilyIdentifier(FontFamilyIdentifier normalizedId) =>
            instance.canonicalFontFamilyIdentifierCache.GetOrAdd<object>(normalizedId, FontFamilyIdentifier.CreateCanonical, null);

        internal static CanonicalFontFamily GetCanonicalFontFamily(FontFamilyIdentifier canonicalizedFriendlyId) =>
            instance.canonicalFontFamilyCache.GetOrAdd<object>(canonicalizedFriendlyId, FindCanonicalFontFamily, null);

        internal static CanonicalTypeface GetCanonicalTypeface(TypefaceIdentifier canonicalizedTypefaceId) =>
            instance.canonicalTypefaceCache.GetOrAdd<object>(canonicalizedTypefaceId, FindCanonicalTypeface, null);

        internal static CanonicalGlyphTypeface GetCanonicalGlyphTypeface(GlyphTypefaceIdentifier glyphTypefaceId) =>
            instance.canonicalGlyphTypefaceCache.GetOrAdd<object>(glyphTypefaceId, FindCanonicalGlyphTypeface, null);

        /// <summary>
        /// A system request passes a null location and gets the system collection; otherwise
        /// GetFontLocation resolves the location and can rewrite it through ref. Each result pairs
        /// a new friendly identifier (baseUri, family name, location) with its canonical family,
        /// and an unusable location yields an empty array.
        /// </summary>
        public static TFontFamily[] GetFontFamilies<TFontFamily>(Uri baseUri, string location, bool isSystem, Func<FontFamilyIdentifier, CanonicalFontFamily, TFontFamily> fontFamilyCreator)
            where TFontFamily : IFontFamily
        {
            var canonicalFontFamilies = instance.GetCanonicalFontFamilyCollection(fontLocation: isSystem ? null : FontUriHelper.GetFontLocation(baseUri, ref location));
            if (canonicalFontFamilies is null)
                return Empty<TFontFamily>.Array;

            var fontFamilies = new TFontFamily[canonicalFontFamilies.Count];
            int i = 0;
            foreach (var canonicalFontFamily in canonicalFontFamilies)
                fontFamilies[i++] = fontFamilyCreator(FontFamilyIdentifier.CreateFriendly(baseUri, canonicalFontFamily.Id.FamilyName, location), canonicalFontFamily);

            return fontFamilies;
        }

        /// <summary>
        /// A null location selects the system collection. The optional directory is passed to the
        /// cache factory so that a directory already enumerated is not listed again.
        /// </summary>
        private CanonicalFontFamilyCollection GetCanonicalFontFamilyCollection(Uri fontLocation, FontDirectory fontDirectory = null)
        {
            if (fontLocation is not null)
                return canonicalFontFamilyCollectionCache.GetOrAdd(fontLocation, FindCanonicalFontFamilyCollection, fontDirectory);

            return SystemFontFamilies;
        }

        /// <summary>
        /// Lazily yields every usable font: a font collection is expanded into its faces, and fonts
        /// that failed to load (null) or whose format is Unknown are skipped.
        /// </summary>
        internal static IEnumerable<Fonts.Font> GetFonts(IEnumerable<FontFile> fontFiles)
        {
            foreach (var fontFile in fontFiles)
            {
                var font = GetFont(fontFile.Uri, fontFile);
                if (font is not null)
                {
                    if (font.IsCollection)
                    {
                        var collectionFont = (CollectionGlyphFont)font;
                        for (int i = 0, count = collectionFont.FontCount; i < count; i++)
                        {
                            font = collectionFont[i];

                            if (font.Format != GlyphFontFormat.Unknown)
                                yield return font;
                        }
                    }
                    else
                    {
                        if (font.Format != GlyphFontFormat.Unknown)
                            yield return font;
                    }
                }
            }
        }

        private static Fonts.Font GetFont(Uri fontUri, FontFile fontFile = null)
        {
            // A pack font URI carries its own file, so its font is returned directly and never
            // enters fontCache.
            if (fontUri is PackFontUri packFontUri)
                return packFontUri.File.Font;

            return instance.fontCache.GetOrAdd(fontUri, FindFont, fontFile);
        }

        internal static FontDirectory GetAssemblyFontFiles(System.Reflection.Assembly assembly, string path)
        {
            return instance.GetFontFiles(FontUriHelper.CreatePackApplicationUri(AssemblyIdentifier.FromAssembly(assembly).ToPartComponent(path)));
        }

        /// <summary>
        /// Returns null for a URI that cannot be enumerated.
        /// </summary>
        private FontDirectory GetFontFiles(Uri uri)
        {
            if (!FontUriHelper.IsEnumerable(uri, out bool isFileLocal, out string path))
                return null;

            return (isFileLocal ? fileLocalFontFileContainer : packApplicationFontFileContainer).GetFiles(path);
        }

        /// <summary>
        /// A URI that cannot be enumerated still gives a GenericFontFile when its path has a
        /// supported font extension; otherwise the result is null.
        /// </summary>
        private FontFile GetFontFile(Uri uri)
        {
            if (!FontUriHelper.IsEnumerable(uri, out bool isFileLocal, out string path))
                if (FontFileContainer.IsSupportedExtension(uri.LocalPath))
                    return new GenericFontFile(uri);
                else
                    return null;
            else
                return (isFileLocal ? fileLocalFontFileContainer : packApplicationFontFileContainer).GetFile(path);
        }
        
        /// <summary>
        /// Tries each entry of the identifier in order with Normal axes and stops at the first one
        /// that resolves; for example, if the first entry finds no typeface, the second entry's
        /// family is returned.
        /// </summary>
        private static CanonicalFontFamily FindCanonicalFontFamily(FontFamilyIdentifier canonicalizedFriendlyId, object _)
        {
            CanonicalFontFamily canonicalFontFamily = null;
            for (int i = 0, count = canonicalizedFriendlyId.Count; canonicalFontFamily is null && i < count; i++)
            {
                canonicalFontFamily = FindCanonicalTypeface(canonicalizedFriendlyId[i], TypefaceAxes.Normal)?.FontFamily;
            }

            return canonicalFontFamily;
        }

        /// <summary>
        /// Same first-match order as above, but uses the requested axes so the closest typeface for
        /// that style, weight and stretch is chosen.
        /// </summary>
        private static CanonicalTypeface FindCanonicalTypeface(TypefaceIdentifier canonicalizedTypefaceId, object _)
        {
            CanonicalTypeface canonicalTypeface = null;
            var fontFamilyId = canonicalizedTypefaceId.FontFamilyId;
            for (int i = 0, count = fontFamilyId.Count; canonicalTypeface is null && i < count; i++)
            {
                canonicalTypeface = FindCanonicalTypeface(fontFamilyId[i], canonicalizedTypefaceId.Axes);
            }

            return canonicalTypeface;
        }

        /// <summary>
        /// Unresolved identifiers give null; a null BaseUri goes to the system collection, and a
        /// location that yields no collection also gives null.
        /// </summary>
        internal static CanonicalTypeface FindCanonicalTypeface(FontFamilyIdentifier canonicalId, TypefaceAxes typefaceAxes)
        {
            if (canonicalId.IsResolved)
                return instance.GetCanonicalFontFamilyCollection(fontLocation: canonicalId.BaseUri)?.FindClosestTypeface(canonicalId.FamilyName, typefaceAxes);

            return null;
        }
        
        /// <summary>
        /// Unlike the other lookups, this one throws FormatException when the file cannot be found
        /// or its format is Unknown, instead of returning null.
        /// </summary>
        private static CanonicalGlyphTypeface FindCanonicalGlyphTypeface(GlyphTypefaceIdentifier glyphTypefaceIdentifier, object _)
        {
            var fontUri = glyphTypefaceIdentifier.GetFontUriAndFaceIndex(out var faceIndex);
            var font = GetFont(fontUri) ?? throw new FormatException(Messages.UnableToLocateFile(fontUri));

            // For a font collection, the face index taken from the identifier selects the face.
            if (font.IsCollection)
                font = ((CollectionGlyphFont)font)[faceIndex];

            if (font.Format == GlyphFontFormat.Unknown)
                throw new FormatException(Messages.UnknownFontFormat(fontUri));

            var canonicalGlyphTypeface = new CanonicalGlyphTypeface(glyphTypefaceIdentifier, fontDirectoryUriIndex: -1, (GlyphFont)font);
            // Once the canonical typeface has been built from the parsed font, the file is marked
            // as no longer needing to stay open.
            font.File.KeepOpen = false;

            return canonicalGlyphTypeface;
        }

        private static CanonicalFontFamilyCollection FindCanonicalFontFamilyCollection(Uri fontLocation, FontDirectory fontDirectory)
        {
            // A relative location is resolved against the system collection's folder, which
            // triggers system initialization.
            if (!fontLocation.IsAbsoluteUri)
                fontLocation = new Uri(instance.SystemFontFamilies.FolderUri, fontLocation);

            try
            {
                fontDirectory ??= instance.GetFontFiles(fontLocation);
                if (fontDirectory is null)
                    return null;

                // When the directory reports a different URI than the one requested, the lookup is
                // repeated through the cache under the directory's own URI, so both keys resolve
                // to the same collection.
                if (fontLocation != fontDirectory.Uri)
                    return instance.GetCanonicalFontFamilyCollection(fontDirectory.Uri, fontDirectory);

                return new CanonicalFontFamilyCollection(new[] { fontDirectory });
            }
            catch (Exception ex)
            {
                // Critical exceptions are rethrown; any other failure is swallowed and the
                // location maps to null.
                if (ex.IsCritical())
                    throw;
            }

            return null;
        }
        
        private static Fonts.Font FindFont(Uri fontUri, FontFile fontFile)
        {
            try
            {
                fontFile ??= instance.GetFontFile(fontUri);
                if (fontFile is null)
                    return null;

                // NOTE: This will give support for file names, which are different than names in subsetted font binaries.
                if (fontUri != fontFile.Uri)
                    return GetFont(fontFile.Uri, fontFile);

                // Reached only when the requested URI equals the file's own URI, so each font is
                // deserialized once under its canonical key.
                return FontSerializerProvider.Deserialize(fontFile);
            }
            catch (Exception ex)
            {
                if (ex.IsCritical())
                    throw;
            }

            return null;
        }

        /// <summary>
        /// Compares only FamilyName and BaseUri, so identifiers that differ in other parts share
        /// one cache entry.
        /// </summary>
        private sealed class FontFamilyIdentifierEqualityComparer : IEqualityComparer<FontFamilyIdentifier>
        {
            private FontFamilyIdentifierEqualityComparer()
            {
            }

            public static readonly FontFamilyIdentifierEqualityComparer Instance = new FontFamilyIdentifierEqualityComparer();

            public bool Equals(FontFamilyIdentifier x, FontFamilyIdentifier y) => x.FamilyName == y.FamilyName && x.BaseUri == y.BaseUri;

            /// <summary>
            /// Null parts are skipped, matching Equals, where two nulls compare equal. With both
            /// parts null the hash is Scramble(1); with only a family name it is
            /// Scramble(Multiply(1) + nameHash).
            /// </summary>
            public int GetHashCode(FontFamilyIdentifier obj)
            {
                int hash = 1;
                if (obj.BaseUri != null)
                    hash += Hash.Multiply(obj.BaseUri.GetHashCode());
                if (obj.FamilyName != null)
                    hash = Hash.Multiply(hash) + obj.FamilyName.GetHashCode();

                return Hash.Scramble(hash);
            }
        }

        /// <summary>
        /// These system lookups read SystemFontFamilies, so the first call triggers initialization.
        /// </summary>
        internal static CanonicalCompositeFontFamily[] CanonicalSystemStandardDeviceFontFamilies => instance.SystemFontFamilies.standardDeviceFontFamilies;
        internal static CanonicalCompositeTypeface GetCanonicalSystemStandardDeviceFont(string deviceFontName) => instance.SystemFontFamilies.GetStandardDeviceFont(deviceFontName);
        internal static CanonicalGlyphTypeface GetCanonicalSystemTypefaceByPostScriptName(string postScriptName, StyleSimulations styleSimulations = StyleSimulations.None) => instance.SystemFontFamilies.GetTypefaceByPostScriptName(postScriptName, styleSimulations);
    }
}
