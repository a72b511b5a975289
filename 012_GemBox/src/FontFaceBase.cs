/// <summary>
/// Abstract base for one font face: derived classes supply raw metrics, names, glyph lookup and
/// subsetting, and this class builds shared behaviour on top of them. It lazily creates and caches
/// parsed metadata, a SkiaSharp typeface, a glyph matcher and a table cache. Metadata and typeface
/// are each loaded by reopening the font source stream and picking the face by its position in its
/// owning collection. A new typeface is registered with a per-thread TypefaceReaper unless its
/// source URI is a FontCacheEntry, and ReleaseAll on that reaper disposes what it holds. Line
/// metrics use ascent and descent, or top and bottom extents when IsCollectionFace is true, and
/// IsPreferredOver ranks duplicate faces.
/// </summary>
internal abstract class FontFaceBase : FontFile2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<FontHandle> metadata;
    [System.ThreadStatic]
    internal static FontFaceBase.TypefaceReaper PendingReaper;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SkiaSharp.SKTypeface typeface;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Text.RegularExpressions.Regex VersionNumberRegex = new System.Text.RegularExpressions.Regex(StringResources.GetString(1104281471), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontMatcher glyphWrapper;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontDescriptor tableCache;

    protected abstract FontCollection GetFontCollection();

    protected abstract bool IsCollectionFace();

    internal abstract int GetTopExtent();

    internal abstract int GetBottomExtent();

    protected abstract int GetSpacingAbove();

    protected abstract int GetTypoAscent();

    protected abstract int GetTypoDescent();

    protected abstract int GetTypoLineGap();

    protected abstract int GetAscent();

    protected abstract int GetDescent();

    public abstract int GetStrikeoutPosition();

    public abstract int GetStrikeoutThickness();

    public abstract int GetUnderlineThickness();

    public abstract int GetUnderlinePosition();

    public abstract int GetXHeight();

    public abstract int GetCapHeight();

    public abstract bool IsFixedPitch();

    public abstract bool HasVerticalMetrics();

    public abstract int GetWeightClass();

    public abstract int GetGlyphOffset();

    public abstract CharacterMapEntry GetGlyphMap();

    internal abstract bool TryGetGlyphs(ushort characterCode, ushort variationSelector, bool useFallback, out CharacterMapEntry entry);

    internal abstract bool TryGetFontData(out System.ArraySegment<byte>[] data);

    internal abstract bool TryGetTableData(out System.ArraySegment<byte>[] tables);

    internal abstract bool TryGetGlyphIndices(out int[] glyphIndices);

    internal abstract void GetStyleInfo(out FontFlags flags, out FontWeightValue weight, out FontStretchValue stretch, out bool isItalic, out bool isOblique, out FontPanose panose);

    public abstract System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> GetLocalizedNames(FontNameId nameId);

    internal abstract FontNameRecord GetPostScriptName();

    public abstract FontNameRecord GetFamilyName();

    public abstract FontNameRecord GetSubfamilyName();

    public abstract FontNameRecord GetFullName();

    public abstract FontNameRecord GetTrademark();

    public abstract FontNameRecord GetManufacturer();

    public abstract FontNameRecord GetDesigner();

    public abstract FontNameRecord GetDescription();

    internal abstract bool TryGetMetrics(int glyphIndex, out int advanceWidth, out int leftSideBearing, out int advanceHeight, out int topSideBearing);

    public abstract FontClassification GetClassification();

    public abstract byte GetEmbeddingFlags();

    public abstract FontFaceBase CreateSubset(System.Collections.Generic.ICollection<ushort> characterCodes);

    public abstract void WriteSubset(System.IO.Stream stream, bool compress, System.Collections.Generic.ICollection<int> glyphIndices);

    /// <summary>
    /// GetTableCache calls this only while its cached value is null.
    /// </summary>
    protected abstract FontDescriptor CreateTableCache();

    protected FontFaceBase()
    {
    }

    /// <summary>
    /// A face outside any collection takes the first handle from its parsed file, and a collection
    /// member takes the handle at its own index. Any exception while loading is swallowed and
    /// replaced by a FontFallback handle, so a value is always returned and the fallback stays
    /// cached.
    /// </summary>
    internal FontHandle GetMetadata()
    {
        System.Nullable<FontHandle> primaryLib = metadata;
        if (!primaryLib.HasValue)
        {
            FontTableParser fontLib = new FontTableParser();
            using (System.IO.Stream fontStream = GetFontSource().OpenStream())
            {
                try
                {
                    // A standalone face is parsed as a single font, while a member of a collection
                    // needs the whole collection file to be parsed.
                    if (GetOwnerCollection() == null)
                    {
                        fontLib.LoadFont(fontStream);
                        metadata = new System.Nullable<FontHandle>(System.Linq.Enumerable.ElementAt(fontLib.GetHandles(), 0));
                    }
                    else
                    {
                        fontLib.LoadCollection(fontStream);
                        metadata = new System.Nullable<FontHandle>(System.Linq.Enumerable.ElementAt(fontLib.GetHandles(), GetIndexInCollection()));
                    }
                }
                catch (System.Exception)
                {
                    metadata = new System.Nullable<FontHandle>(FontFallback.GetHandle(StringResources.GetString(1104353380)));
                }
            }
        }

        return metadata.Value;
    }

    internal SkiaSharp.SKTypeface GetTypeface()
    {
        if ((object)typeface == null)
        {
            int faceIndex = GetIndexInCollection();
            // GetIndexInCollection gives -1 for a standalone face, and SkiaSharp expects face
            // index 0 for such a file.
            if (faceIndex < 0)
            {
                faceIndex = 0;
            }

            SkiaSharp.SKTypeface sKTypeface;
            using (System.IO.Stream stream = GetFontSource().OpenStream())
            {
                sKTypeface = SkiaSharp.SKTypeface.FromStream(stream, faceIndex);
            }

            // If two threads race here, the loser disposes its own typeface and returns the
            // winner's. Only the thread that stored the value registers the face with its reaper.
            if (System.Threading.Interlocked.CompareExchange(ref typeface, sKTypeface, (SkiaSharp.SKTypeface)null) != null)
            {
                sKTypeface.Dispose();
            }
            else if (!(GetSourceUri() is FontCacheEntry))
            {
                (PendingReaper ?? (PendingReaper = new TypefaceReaper())).Register(this);
            }
        }

        return typeface;
    }

    /// <summary>
    /// The field is cleared before disposing, so a later GetTypeface builds a fresh typeface from
    /// the source instead of returning a disposed one.
    /// </summary>
    internal void ReleaseTypeface()
    {
        var skTypeface = typeface;
        typeface = null;
        if (skTypeface == null)
        {
            return;
        }

        skTypeface.Dispose();
    }

    public FontMatcher GetGlyphWrapper()
    {
        // Created on first use and reused after that.
        return glyphWrapper ?? (glyphWrapper = new FontMatcher(this));
    }

    public sealed override bool IsSystemFace()
    {
        return base.IsSystemFace();
    }

    public sealed override bool IsFontFace()
    {
        return true;
    }

    public FontCollection GetOwnerCollection()
    {
        return GetFontCollection();
    }

    /// <summary>
    /// Searches the owning collection by reference equality, so only this exact instance matches;
    /// e.g. the third face gives 2. The result is -1 when there is no collection or the face is not
    /// in it.
    /// </summary>
    public int GetIndexInCollection()
    {
        var collection = GetOwnerCollection();
        if (collection == null)
        {
            return -1;
        }

        for (int i = 0, coll = collection.GetCount(); i < coll; i++)
        {
            if ((object)collection[i] == (object)this)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Faces after the first in a collection get the base absolute URI with a resource separator
    /// and their index appended, e.g. index 2 gets "2" on the end, so their URIs stay distinct.
    /// Index 0 and standalone faces keep the base URI.
    /// </summary>
    public sealed override System.Uri GetSourceUri()
    {
        if (GetOwnerCollection() != null && base.GetSourceUri() != (System.Uri)null)
        {
            int faceIndex = GetIndexInCollection();
            if (faceIndex > 0)
            {
                return new System.Uri(base.GetSourceUri().GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.SafeUnescaped) + StringResources.GetString(1104402673) + faceIndex.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        return base.GetSourceUri();
    }

    protected virtual int GetExtraLineGap()
    {
        // Example: typo ascent 800, typo descent -200 and typo line gap 90 give 1090; ascent 900
        // plus descent 200 gives 1100. 1090 minus 1100 is -10, which is clamped to 0.
        return System.Math.Max(GetTypoAscent() - GetTypoDescent() + GetTypoLineGap() - (GetAscent() + GetDescent()), 0);
    }

    /// <summary>
    /// Collection faces subtract the bottom extent from the top extent, while other faces add
    /// ascent and descent.
    /// </summary>
    public virtual int GetCellHeight()
    {
        if (!IsCollectionFace())
        {
            return GetAscent() + GetDescent();
        }

        return GetTopExtent() - GetBottomExtent();
    }

    public virtual int GetBaselineOffset()
    {
        if (!IsCollectionFace())
        {
            return GetAscent();
        }

        return GetTopExtent();
    }

    /// <summary>
    /// Example: ascent 900 and an extra line gap of 100 put the midline at 950.
    /// </summary>
    public virtual double GetMidline()
    {
        if (!IsCollectionFace())
        {
            return GetAscent() + GetExtraLineGap() * 0.5;
        }

        return GetTopExtent() + GetSpacingAbove() * 0.5;
    }

    public virtual int GetInnerHeight()
    {
        if (!IsCollectionFace())
        {
            return GetAscent() + GetDescent() + GetExtraLineGap();
        }

        return GetTopExtent() - GetBottomExtent() + GetSpacingAbove();
    }

    /// <summary>
    /// Returns the line height and sets expectedHeight to the ascent-like part of it. Faces with
    /// vertical metrics also get the embolden offsets. For a TrueType face outside a collection,
    /// with ascent 900, descent 200 and typo values 800, -200 and 90, expectedHeight is max(900,
    /// 1090-200) = 900 and the result is 1100.
    /// </summary>
    public virtual int GetFontLeading(out int expectedHeight)
    {
        if (HasVerticalMetrics())
        {
            int lineHeight;
            int ascent;
            if (IsCollectionFace() && GetFormat() == FontFormat.TrueType)
            {
                ascent = GetTopExtent() + GetSpacingAbove();
                lineHeight = ascent - GetBottomExtent();
            }
            else
            {
                ascent = GetAscent();
                lineHeight = ascent + GetDescent();
            }

            ApplyEmboldenOffsets(ref ascent, ref lineHeight);
            expectedHeight = ascent;
            return lineHeight;
        }

        if (GetFormat() == FontFormat.TrueType)
        {
            if (IsCollectionFace())
            {
                expectedHeight = GetTopExtent() + GetSpacingAbove();
                return expectedHeight - GetBottomExtent();
            }

            int leading = GetDescent();
            expectedHeight = System.Math.Max(GetAscent(), GetTypoAscent() - GetTypoDescent() + GetTypoLineGap() - leading);
            return expectedHeight + leading;
        }

        expectedHeight = GetAscent();
        return expectedHeight + GetDescent();
    }

    /// <summary>
    /// Ascent is raised before lineHeight changes, so both offsets use the original height. For
    /// example, ascent 800 with lineHeight 1000 becomes ascent 950 with lineHeight 1300.
    /// </summary>
    private protected static void ApplyEmboldenOffsets(ref int ascent, ref int lineHeight)
    {
        ascent += (int)(lineHeight * 0.15 + 0.5);
        lineHeight += (int)(lineHeight * 0.3 + 0.5);
    }

    /// <summary>
    /// Follows the same branches as GetFontLeading but leaves out the typo line gap and the spacing
    /// above, and never applies embolden offsets.
    /// </summary>
    public virtual int GetHangingBase(out int expectedHeight)
    {
        if (GetFormat() == FontFormat.TrueType)
        {
            if (IsCollectionFace())
            {
                expectedHeight = GetTopExtent();
                return expectedHeight - GetBottomExtent();
            }

            int leading = GetDescent();
            expectedHeight = System.Math.Max(GetAscent(), GetTypoAscent() - GetTypoDescent() - leading);
            return expectedHeight + leading;
        }

        expectedHeight = GetAscent();
        return expectedHeight + GetDescent();
    }

    /// <summary>
    /// Uses only the collection test, with no format check, so TrueType and other formats share the
    /// same formula.
    /// </summary>
    public virtual int GetOverhang(out int expectedHeight)
    {
        if (IsCollectionFace())
        {
            expectedHeight = GetTopExtent() + GetSpacingAbove();
            return expectedHeight - GetBottomExtent();
        }

        expectedHeight = GetAscent();
        return expectedHeight + GetDescent();
    }

    /// <summary>
    /// Virtual defaults that derived faces may override.
    /// </summary>
    public virtual bool IsBoldSynthetic()
    {
        return false;
    }

    public virtual ushort GetDefaultGlyph()
    {
        return (ushort)0;
    }

    public virtual FontEmbeddingPermission GetLicenseKind()
    {
        return FontEmbeddingPermission.RestrictedLicense;
    }

    /// <summary>
    /// Chooses the best culture match among the localized version strings. It returns 0 when the
    /// string is empty or the pattern does not match.
    /// </summary>
    public double GetVersionNumber()
    {
        var versionAttribute = CultureHelper.GetBestMatch(GetLocalizedNames(FontNameId.VersionString), true, false);
        var versionString = versionAttribute.Value;
        if (!string.IsNullOrEmpty(versionString))
        {
            var versionMatch = VersionNumberRegex.Match(versionString);
            if (versionMatch.Success)
            {
                return double.Parse(versionMatch.Value, System.Globalization.NumberStyles.Float, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        return 0d;
    }

    /// <summary>
    /// Builds the subset face, then saves it into memory and returns the bytes.
    /// </summary>
    public byte[] SerializeSubset(System.Collections.Generic.ICollection<ushort> characterCodes)
    {
        var fontSubset = CreateSubset(characterCodes);
        using System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        fontSubset.Save(memoryStream);
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Ranking: a higher version number wins; on a tie, the URI that sorts later by CompareUris
    /// wins; on a further tie, the lower index in the collection wins. A face is never preferred
    /// over itself, and equal indices give false both ways.
    /// </summary>
    public bool IsPreferredOver(FontFaceBase other)
    {
        if ((object)this == (object)other)
        {
            return false;
        }

        int sign = System.Math.Sign(GetVersionNumber() - other.GetVersionNumber());
        if (sign > 0)
        {
            return true;
        }

        if (sign < 0)
        {
            return false;
        }

        var uri = GetFontSource().GetUri();
        var otherUri = other.GetFontSource().GetUri();
        // A positive sign means this face's URI sorts after the other one.
        sign = CompareUris(uri, otherUri);
        if (sign > 0)
        {
            return true;
        }

        if (sign < 0)
        {
            return false;
        }

        sign = GetIndexInCollection() - other.GetIndexInCollection();
        return sign < 0;
    }

    /// <summary>
    /// Compares URIs without their extensions first, and uses the extensions only to break a tie.
    /// For example, "a-b.ttf" against "a.ttf" compares the stems "a-b" and "a", so the result is
    /// positive, although a whole-string compare would put '-' before '.'. "a.ttf" against "a.otf"
    /// has equal stems and then ".ttf" sorts after ".otf".
    /// </summary>
    private static int CompareUris(System.Uri uri, System.Uri otherUri)
    {
        var uriString = uri.GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.SafeUnescaped);
        var otherUriString = otherUri.GetComponents(System.UriComponents.AbsoluteUri, System.UriFormat.SafeUnescaped);
        var uriStringExt = System.IO.Path.GetExtension(uriString);
        var otherUriStringExt = System.IO.Path.GetExtension(otherUriString);
        if (!string.IsNullOrEmpty(uriStringExt))
        {
            uriString = uriString.Substring(0, uriString.Length - uriStringExt.Length);
        }

        if (!string.IsNullOrEmpty(otherUriStringExt))
        {
            otherUriString = otherUriString.Substring(0, otherUriString.Length - otherUriStringExt.Length);
        }

        var sign = string.Compare(uriString, otherUriString, System.StringComparison.OrdinalIgnoreCase);
        if (sign == 0)
        {
            sign = string.Compare(uriStringExt, otherUriStringExt, System.StringComparison.OrdinalIgnoreCase);
        }

        return sign;
    }

    /// <summary>
    /// Built once through CreateTableCache; each later call returns the same instance.
    /// </summary>
    internal FontDescriptor GetTableCache()
    {
        if (tableCache == null)
        {
            tableCache = CreateTableCache();
        }

        return tableCache;
    }

    /// <summary>
    /// Holds the faces whose typeface was created on one thread. Because it uses a HashSet,
    /// registering the same face twice keeps only one entry.
    /// </summary>
    internal sealed class TypefaceReaper
    {
        private readonly System.Collections.Generic.HashSet<FontFaceBase> registeredFaces = new System.Collections.Generic.HashSet<FontFaceBase>();

        public TypefaceReaper()
        {
        }

        internal void Register(FontFaceBase fontInfo)
        {
            registeredFaces.Add(fontInfo);
        }

        /// <summary>
        /// Disposes each registered typeface and empties the set. It then purges SkiaSharp's global
        /// font cache so that glyph data cached for the freed typefaces is dropped.
        /// </summary>
        internal void ReleaseAll()
        {
            var disposableTypefaces = registeredFaces;
            foreach (FontFaceBase disposableTypeface in disposableTypefaces)
            {
                disposableTypeface.ReleaseTypeface();
            }

            disposableTypefaces.Clear();
            SkiaSharp.SKGraphics.PurgeFontCache();
        }

        ~TypefaceReaper()
        {
            // Other threads may still render with these typefaces, so they are left to be freed
            // together with their faces.
            registeredFaces.Clear();
        }
    }
}
