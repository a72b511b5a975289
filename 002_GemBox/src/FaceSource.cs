/*
 * Abstract base for a font face: subclasses supply the font key, font selection, metrics and
 * naming, and this class builds shared behaviour on top of them. Equality, hashing and text output
 * all go through FontExtensions and are sealed here, so every derived face compares the same way.
 * The class also acts as an Element2 whose format state is its font selection and whose paint is
 * itself, and it rejects paint or lock changes. GetTypeface builds a WPF Typeface from the key and
 * selection and caches it until ResetTypeface clears it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Windows;
using System.Windows.Media;

internal abstract class FaceSource : Element2, IEquatable<Element2>, IEquatable<FaceSource>, IComparable<FontKey2>
{
    /// <summary>
    /// Cached result of GetTypeface; it is null until first built and again after ResetTypeface.
    /// </summary>
    private Typeface _typeface;

    public abstract bool IsFallback();

    internal abstract Uri SourceUri { get; }

    protected abstract FontSelectionBase GetFontSelectionCore();

    internal abstract void SetFontSelection(FontSelectionBase selection);

    public abstract FontKey2 GetFontKey();

    public abstract void SetFontKey(FontKey2 key);

    internal abstract IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedNames { get; }

    public abstract double GetTracking();

    internal abstract double GetBaseline();

    public abstract double GetLeading();

    public abstract int TryGetIndex(out int index, ITextMeasurer measurer);

    public abstract double GetUnderlinePosition();

    public abstract void SetUnderlinePosition(double value);

    public abstract double GetUnderlineThickness();

    public abstract void SetUnderlineThickness(double value);

    public abstract double GetStrikethroughPosition();

    public abstract void SetStrikethroughPosition(double value);

    public abstract double GetStrikethroughThickness();

    public abstract void SetStrikethroughThickness(double value);

    public abstract double GetCapsHeight();

    public abstract void SetCapsHeight(double value);

    public abstract double GetXHeight();

    public abstract void SetXHeight(double value);

    internal abstract bool HasCharacter(int codePoint);

    protected abstract FaceSource CloneCore();

    /// <summary>
    /// Takes the default family index from the font selection; overrides may pick another family,
    /// which GetTypeface then uses.
    /// </summary>
    internal virtual int GetFamilyIndex()
    {
        return GetFontSelection().DefaultIndex;
    }

    public FontSelectionBase GetFontSelection()
    {
        return GetFontSelectionCore();
    }

    public virtual bool IsBoldSimulated()
    {
        return false;
    }

    public virtual bool IsObliqueSimulated()
    {
        return false;
    }

    public virtual string GetPostScriptName()
    {
        return null;
    }

    /// <summary>
    /// Faces that store a PostScript name must override this, because the base version always
    /// throws NotSupportedException.
    /// </summary>
    public virtual void SetPostScriptName(string name)
    {
        throw new NotSupportedException(ResourceStrings.ResolveString(1898192675));
    }

    public virtual DefaultValues GetDefaults()
    {
        return DefaultValues.Default;
    }

    public virtual ushort GetEmbeddingFlags()
    {
        return 0;
    }

    public virtual bool IsSymbolic()
    {
        return false;
    }

    /// <summary>
    /// Re-keys the localized names from culture to language tag before wrapping them read-only.
    /// </summary>
    public ReadOnlyDictionaryWrapper GetFaceNames()
    {
        return new ReadOnlyDictionaryWrapper(CultureDictionaryExtensions.ToLanguageTagDictionary(LocalizedNames), true);
    }

    /// <summary>
    /// Returns a single entry under the fallback language tag, built from the key's style, weight
    /// and stretch.
    /// </summary>
    public IDictionary<LanguageTag, string> GetDefaultFaceNames()
    {
        return new Dictionary<LanguageTag, string>
        {
            { LanguageTag.GetFallback(), BuildFaceName() }
        };
    }

    protected string BuildFaceName()
    {
        return FontVariant2.BuildFaceName(GetFontKey().GetStyle(), GetFontKey().GetWeight(), GetFontKey().GetStretch(), null, null, null, null);
    }

    public int CompareTo(FontKey2 other)
    {
        return GetFontKey().CompareTo(other);
    }

    public bool Equals(FaceSource other)
    {
        return FontExtensions.SameFaceAs(this, other);
    }

    /// <summary>
    /// Any argument that is not a FaceSource, including null, gives false; otherwise the comparison
    /// uses the same FontExtensions helper as the typed overloads.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        FaceSource other = obj as FaceSource;
        if (other == null)
        {
            return false;
        }

        return FontExtensions.SameFaceAs(this, other);
    }

    public sealed override int GetHashCode()
    {
        return FontExtensions.GetFaceHash(this);
    }

    public override string ToString()
    {
        return FontExtensions.FaceToString(this);
    }

    internal FaceSource Clone()
    {
        return CloneCore();
    }

    /// <summary>
    /// Widens glyph bounds for simulated styles. With oblique simulation, the left edge moves left
    /// by SkewFactor times the depth below the origin, and the width grows by that amount plus
    /// SkewFactor times the height above the origin. With bold simulation, the bounds grow by 1% of
    /// the size on each side; a size of 20 adds 0.2.
    /// </summary>
    internal PreciseRect GetInkBounds(PreciseRect bounds, Vector2 origin, double size)
    {
        if (IsObliqueSimulated())
        {
            double below = CacheEntry.SkewFactor * (bounds.GetBottom() - origin.Y);
            double above = CacheEntry.SkewFactor * (origin.Y - bounds.GetTop());
            bounds = new PreciseRect(bounds.GetX() - below, bounds.GetY(), bounds.GetWidth() + below + above, bounds.GetHeight());
        }

        if (IsBoldSimulated())
        {
            double inflate = 0.01f * size;
            bounds.Inflate(inflate, inflate);
        }

        return bounds;
    }

    bool IEquatable<Element2>.Equals(Element2 other)
    {
        return FontExtensions.SameFaceAs(this, other);
    }

    IFormatState Element2.GetFormatState()
    {
        return GetFontSelection();
    }

    IFormatState Element2.GetParentFormatState()
    {
        return null;
    }

    FaceSource Element2.GetPaint()
    {
        return this;
    }

    /// <summary>
    /// A face is its own paint, so replacing it is refused.
    /// </summary>
    void Element2.SetPaint(FaceSource paint)
    {
        throw new InvalidOperationException();
    }

    bool Element2.IsLocked()
    {
        return false;
    }

    void Element2.SetLocked(bool locked)
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// A face always reports itself as hidden.
    /// </summary>
    bool Element2.IsHidden()
    {
        return true;
    }

    /// <summary>
    /// Once _typeface is set, it is returned even when content is passed. For a non-fallback face
    /// with content, this is cast to CacheEntry; if the entry's URI is an EmbeddedUri, the typeface
    /// comes from the content's font cache and is not stored, so each call looks it up again.
    /// Otherwise the typeface is built from the selected family, the key's style, weight and
    /// stretch, and the fallback selection's family, then cached.
    /// </summary>
    internal Typeface GetTypeface(TextContent2 content)
    {
        if (_typeface == null)
        {
            FontKey2 key;

            if (content != null && !IsFallback())
            {
                EntryKey entryKey = ((CacheEntry)(object)this).GetEntryKey();
                EmbeddedUri uri = entryKey.GetUri() as EmbeddedUri;
                if (uri != null)
                {
                    return content.GetFontCache().GetTypeface(uri, entryKey.GetIndex());
                }
            }

            key = GetFontKey();
            _typeface = new Typeface(
                GetFontSelection().GetFontFamily(GetFamilyIndex()),
                (FontStyle)key.GetStyle(),
                (FontWeight)key.GetWeight(),
                (FontStretch)key.GetStretch(),
                FontLoader.GetFallbackSelection()?.GetFontFamily());
        }

        return _typeface;
    }

    /// <summary>
    /// Clears the cache so the next GetTypeface rebuilds the typeface; derived faces may extend
    /// this.
    /// </summary>
    internal virtual void ResetTypeface()
    {
        _typeface = null;
    }
}
