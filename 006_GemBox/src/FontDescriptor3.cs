/*
 * Describes a font as a family name plus a packed FontKey2 that holds weight, style and
 * decoration, and acts as the IItem that FaceUtilities resolves, compares and hashes. Apart from
 * the cached face and the suppression flag, instances never change. FaceUtilities reaches that
 * state through the explicit IItem members. The With methods return the same instance when the
 * value is unchanged. Otherwise they build a copy through the private constructor, so the copy has
 * no fallback name and no cached face. Metrics, glyph checks and the device font name each come
 * from FaceUtilities.GetFace.
 */
using System;
using System.Collections.Generic;

internal sealed class FontDescriptor3 : IItem, IEquatable<IItem>, IEquatable<FontDescriptor3>
{
    /// <summary>
    /// Slot mapping used throughout: weight is stored in the FontStyle2 part, style in the
    /// FontWeight part and decoration in the FontStretch part. The constructor, the getters and the
    /// With methods all use these same slots, so a change to one must be made to all of them.
    /// </summary>
    internal readonly FontKey2 format;
    private readonly FontFamilyName _fallbackName;
    private LocalizedNamedItem _cachedFace;
    private bool _isFaceSuppressed;
    private readonly FontFamilyName _name;

    /// <summary>
    /// Uses FontKey2.Default for weight, style and decoration, and leaves the fallback name and
    /// cached face null.
    /// </summary>
    public FontDescriptor3(string name)
    {
        ArgumentValidator.CheckNotNull(name, ResourceStrings.GetString(-1865257806));

        this._name = new FontFamilyName(name);
        this.format = FontKey2.Default;
    }

    /// <summary>
    /// Uses the registry's default family as the fallback name.
    /// </summary>
    public FontDescriptor3(FontFamilyName name, FontWeightValue weight, FontStyleValue style, FontDecorationValue decoration)
        : this(name, weight, style, decoration, FontRegistry.GetDefaultFamily())
    {
    }

    internal FontDescriptor3(FontFamilyName name, FontWeightValue weight, FontStyleValue style, FontDecorationValue decoration, FontFamilyName fallbackName)
    {
        this._name = name ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864707977));
        this.format = new FontKey2(new FontStyle2((int)weight), new FontWeight((int)style), new FontStretch((int)decoration));
        this._fallbackName = fallbackName;
    }

    /// <summary>
    /// Seeds the cached face that IItem.GetCachedFace returns, so it is set from the start.
    /// </summary>
    internal FontDescriptor3(FontFamilyName name, FontKey2 format, LocalizedNamedItem cachedFace)
    {
        this._name = name;
        this.format = format;
        this._cachedFace = cachedFace;
    }

    /// <summary>
    /// Used only by the With methods; the fallback name and cached face stay unset in the copy.
    /// </summary>
    private FontDescriptor3(FontFamilyName name, FontKey2 format)
    {
        this._name = name;
        this.format = format;
    }

    public FontFamilyName GetFontName()
    {
        return this._name;
    }

    internal LocalizedNamedItem DeviceFont
    {
        get
        {
            LocalizedNamedItem face = FaceUtilities.GetFace(this);
            // The face is looked up even when suppressed; suppression only makes this property
            // return null.
            if (!this._isFaceSuppressed)
                return face;
            return null;
        }
    }

    public FontWeightValue GetWeight()
    {
        return (FontWeightValue)this.format.GetStyle().Value;
    }

    public FontStyleValue GetStyle()
    {
        return (FontStyleValue)this.format.GetWeight().GetValue();
    }

    public FontDecorationValue GetDecoration()
    {
        return (FontDecorationValue)this.format.GetStretch().GetValue();
    }

    public FontMetricsFlags GetFontMetrics()
    {
        return (FontMetricsFlags)FaceUtilities.GetFace(this).GetFlags();
    }

    internal string DeviceFontName => FaceUtilities.GetFace(this).GetLabel();

    internal ICollection<int> DeviceFontCharacters => FaceUtilities.GetFace(this).GetStyle().Keys;

    internal FontDescriptor3 WithName(FontFamilyName name)
    {
        // A name equal to the current one returns this same instance instead of a copy.
        if (this.GetFontName().Equals(name))
            return this;
        return new FontDescriptor3(name, this.format);
    }

    internal FontDescriptor3 WithWeight(FontWeightValue weight)
    {
        if (weight == this.GetWeight())
            return this;
        return new FontDescriptor3(this.GetFontName(), new FontKey2(new FontStyle2((int)weight), this.format.GetWeight(), this.format.GetStretch()));
    }

    internal FontDescriptor3 WithStyle(FontStyleValue style)
    {
        if (style == this.GetStyle())
            return this;
        return new FontDescriptor3(this.GetFontName(), new FontKey2(this.format.GetStyle(), new FontWeight((int)style), this.format.GetStretch()));
    }

    internal FontDescriptor3 WithDecoration(FontDecorationValue decoration)
    {
        if (decoration == this.GetDecoration())
            return this;
        return new FontDescriptor3(this.GetFontName(), new FontKey2(this.format.GetStyle(), this.format.GetWeight(), new FontStretch((int)decoration)));
    }

    public bool Equals(FontDescriptor3 other)
    {
        return FaceUtilities.AreEqual(this, other);
    }

    public override bool Equals(object obj)
    {
        FontDescriptor3 other = obj as FontDescriptor3;
        // A null argument or one of another type yields false without calling FaceUtilities.
        return other != null && FaceUtilities.AreEqual(this, other);
    }

    public override int GetHashCode()
    {
        return FaceUtilities.ComputeHashCode(this);
    }

    public override string ToString()
    {
        string text = ResourceStrings.GetString(-1865221059) + this.GetFontName().ToString() + ResourceStrings.GetString(-1865221059);
        if (this.GetDecoration() != FontDecorationValue.Normal)
            text = text + ResourceStrings.GetString(-1865220374) + this.GetDecoration().ToString();
        if (this.GetStyle() != FontStyleValue.Normal)
            text = text + ResourceStrings.GetString(-1865220374) + this.GetStyle().ToString();
        // Weight is shown only when it differs from the enum's zero value, while decoration and
        // style are compared against Normal.
        if (this.GetWeight() != default(FontWeightValue))
            text = text + ResourceStrings.GetString(-1865220374) + this.GetWeight().ToString();
        return text;
    }

    internal bool HasGlyph(int index)
    {
        return FaceUtilities.GetFace(this).ContainsIndex(index);
    }

    /// <summary>
    /// Lets FaceUtilities compare this descriptor against any IItem, not only another
    /// FontDescriptor3.
    /// </summary>
    bool IEquatable<IItem>.Equals(IItem other)
    {
        return FaceUtilities.AreEqual(this, other);
    }

    DocumentObject IItem.GetName()
    {
        return this.GetFontName();
    }

    FontKey2 IItem.Identifier()
    {
        return this.format;
    }

    DocumentObject IItem.GetFallbackName()
    {
        return this._fallbackName;
    }

    LocalizedNamedItem IItem.GetCachedFace()
    {
        return this._cachedFace;
    }

    void IItem.SetCachedFace(LocalizedNamedItem value)
    {
        this._cachedFace = value;
    }

    bool IItem.IsFaceSuppressed()
    {
        return this._isFaceSuppressed;
    }

    void IItem.SetFaceSuppressed(bool value)
    {
        this._isFaceSuppressed = value;
    }

    bool IItem.IsSynthetic()
    {
        return false;
    }
}
