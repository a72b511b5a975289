/*
 * A mostly read-only text formatting value: font name, weight, slant, size, decorations, spacing,
 * colors and culture. It serves as a font lookup key and is compared by value. The Copy overloads
 * return this instance when nothing changes, and otherwise a new style that keeps every other
 * setting. Equality and the cached hash code cover the same fields, and neither includes the line
 * spacing. Only the cached size, hash code, resolved font and standard-name check change after
 * construction.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content.Fonts;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
internal sealed class TextStyle : IEquatable<TextStyle> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool useKerning;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool useLigatures;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isItalic;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isBold;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isUnderline;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isStrikeout;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isOutlined;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double fontSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double characterSpacing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double wordSpacing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double scale;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string fontName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Brush4 fillColor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Brush4 strokeColor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Brush4 shadowColor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly UnderlineStyle2 alignment;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CultureInfo culture;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stroke? lineSpacing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontCategory2 fontFamily;
    /// <summary>
    /// Base size for ScaledCopy. It equals fontSize after construction, but a scaled copy keeps its
    /// source's value here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double cachedSize;
    /// <summary>
    /// Resolved once by GetOrCreateFont and then reused.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextFont font;
    /// <summary>
    /// Safe to cache because every field it covers is readonly.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<int> hashCode;
    /// <summary>
    /// Null until IsStandardFontName first runs.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? isStandardFontName;
    private TextStyle(bool useKerning, bool useLigatures, bool isItalic, bool isBold, bool isUnderline, bool isStrikeout, bool isOutlined, double fontSize, string fontName, Brush4 fillColor, Brush4 strokeColor, Brush4 shadowColor, UnderlineStyle2 alignment, double characterSpacing, double wordSpacing, CultureInfo culture, double scale, Stroke? lineSpacing, FontCategory2 fontFamily) {
        this.useKerning = useKerning;
        this.useLigatures = useLigatures;
        this.isItalic = isItalic;
        this.isBold = isBold;
        this.isUnderline = isUnderline;
        this.isStrikeout = isStrikeout;
        this.isOutlined = isOutlined;
        double size;
        // The cached base size starts equal to the font size.
        SetCachedSize(size = fontSize);
        this.fontSize = size;
        // A null font name is stored as an empty string, so the getters, equality and hash code
        // never see null.
        if (string.IsNullOrEmpty(fontName)) {
            this.fontName = string.Empty;
        } else {
            this.fontName = fontName;
        }
        this.fillColor = fillColor;
        this.strokeColor = strokeColor;
        this.shadowColor = shadowColor;
        this.alignment = alignment;
        this.characterSpacing = characterSpacing;
        this.wordSpacing = wordSpacing;
        this.culture = culture;
        this.scale = scale;
        this.lineSpacing = lineSpacing;
        this.fontFamily = fontFamily;
    }
    /// <summary>
    /// Short form: character spacing 0, word spacing 1, scale 0, and no culture or line spacing.
    /// Italic, bold and the name are taken from the font property.
    /// </summary>
    public TextStyle(bool useKerning, bool useLigatures, bool isUnderline, bool isStrikeout, bool isOutlined, double fontSize, Property2 fontProperty, Brush4 fillColor, Brush4 strokeColor, Brush4 shadowColor, UnderlineStyle2 alignment, FontCategory2 fontFamily) : this(useKerning, useLigatures, fontProperty.GetIsItalic(), fontProperty.GetIsBold(), isUnderline, isStrikeout, isOutlined, fontSize, fontProperty.GetName(), fillColor, strokeColor, shadowColor, alignment, 0, 1, default, 0, default, fontFamily) {
    }
    public TextStyle(bool useKerning, bool useLigatures, bool isUnderline, bool isStrikeout, bool isOutlined, double fontSize, Property2 fontProperty, Brush4 fillColor, Brush4 strokeColor, Brush4 shadowColor, UnderlineStyle2 alignment, double characterSpacing, double wordSpacing, CultureInfo culture, double scale, Stroke? lineSpacing, FontCategory2 fontFamily) : this(useKerning, useLigatures, fontProperty.GetIsItalic(), fontProperty.GetIsBold(), isUnderline, isStrikeout, isOutlined, fontSize, fontProperty.GetName(), fillColor, strokeColor, shadowColor, alignment, characterSpacing, wordSpacing, culture, scale, lineSpacing, fontFamily) {
    }
    public double GetCachedSize() {
        return cachedSize;
    }
    private void SetCachedSize(double value) {
        cachedSize = value;
    }
    public bool GetUseKerning() {
        return useKerning;
    }
    public bool GetUseLigatures() {
        return useLigatures;
    }
    public bool GetIsItalic() {
        return isItalic;
    }
    public bool GetIsBold() {
        return isBold;
    }
    public bool GetIsUnderline() {
        return isUnderline;
    }
    public bool GetIsStrikeout() {
        return isStrikeout;
    }
    public bool GetIsOutlined() {
        return isOutlined;
    }
    public double GetFontSize() {
        return fontSize;
    }
    public string GetFontName() {
        return fontName;
    }
    public Brush4 GetFillColor() {
        return fillColor;
    }
    public Brush4 GetStrokeColor() {
        return strokeColor;
    }
    public Brush4 GetShadowColor() {
        return shadowColor;
    }
    public UnderlineStyle2 GetAlignment() {
        return alignment;
    }
    public FontCategory2 GetFontFamily() {
        return fontFamily;
    }
    public Stroke? GetLineSpacing() {
        return lineSpacing;
    }
    /// <summary>
    /// Key built from name, bold and italic only; size and colors play no part.
    /// </summary>
    public Property2 ToFontKey() {
        return Property2.Create(fontName, isBold, isItalic);
    }
    public double GetCharacterSpacing() {
        return characterSpacing;
    }
    public double GetWordSpacing() {
        return wordSpacing;
    }
    public double GetScale() {
        return scale;
    }
    public CultureInfo GetCulture() {
        return culture;
    }
    /// <summary>
    /// Packs the seven boolean settings into bits 0 to 6, from kerning in bit 0 to outline in bit
    /// 6, so equality and hashing compare them as one integer.
    /// </summary>
    private int GetFlags() {
        BitSet2 flags = new BitSet2();
        flags.Set(0, useKerning);
        flags.Set(1, useLigatures);
        flags.Set(2, isItalic);
        flags.Set(3, isBold);
        flags.Set(4, isUnderline);
        flags.Set(5, isStrikeout);
        flags.Set(6, isOutlined);
        return (int)flags;
    }
    /// <summary>
    /// The comparison runs once per instance and its result is kept.
    /// </summary>
    public bool IsStandardFontName() {
        if (!isStandardFontName.HasValue) {
            isStandardFontName = CheckStandardFontName(fontName);
        }
        return isStandardFontName.Value;
    }
    /// <summary>
    /// Case-insensitive through ToUpperInvariant, checked against two fixed names.
    /// </summary>
    private static bool CheckStandardFontName(string name) {
        string upper = name.ToUpperInvariant();
        if (upper == ResourceStrings.ResolveString(1898335935) || upper == ResourceStrings.ResolveString(1898335919)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scales from the base size rather than the current one, and the copy keeps that base. A size
    /// 10 style scaled by 2 gives size 20 with base 10; scaling that copy by 1.5 gives 15, not 30.
    /// With factor 1 on an unscaled style, the same instance comes back.
    /// </summary>
    public TextStyle ScaledCopy(double factor) {
        TextStyle copy = Copy(GetCachedSize() * factor);
        copy.SetCachedSize(GetCachedSize());
        return copy;
    }
    public TextStyle Copy() {
        return Copy(fontSize);
    }
    public TextStyle Copy(Property2 fontProperty) {
        return Copy(fontProperty.GetName(), fontProperty.GetIsBold(), fontProperty.GetIsItalic(), fontSize, fillColor);
    }
    public TextStyle Copy(double size) {
        return Copy(fontName, isBold, isItalic, size, fillColor);
    }
    public TextStyle Copy(Brush4 fill) {
        return Copy(fontName, isBold, isItalic, fontSize, fill);
    }
    public TextStyle Copy(string name, double size) {
        return Copy(name, isBold, isItalic, size, fillColor);
    }
    public TextStyle Copy(bool bold, bool italic) {
        return Copy(fontName, bold, italic, fontSize, fillColor);
    }
    /// <summary>
    /// Creates a style only when the name, bold, italic, size or fill differ. The new one keeps
    /// kerning, ligatures, decorations, stroke and shadow colors, spacing, culture, scale, line
    /// spacing and family. Its cached size equals the new size.
    /// </summary>
    private TextStyle Copy(string name, bool bold, bool italic, double size, Brush4 fill) {
        if (!(fontName == name) || isBold != bold || isItalic != italic || fontSize != size || !(fillColor == fill)) {
            return new TextStyle(useKerning, useLigatures, italic, bold, isUnderline, isStrikeout, isOutlined, size, name, fill, strokeColor, shadowColor, alignment, characterSpacing, wordSpacing, culture, scale, lineSpacing, fontFamily);
        }
        return this;
    }
    /// <summary>
    /// Computed on the first call from the flags, size, ordinal font name hash, colors, alignment,
    /// spacing, scale, culture and family, then stored for later calls.
    /// </summary>
    public override int GetHashCode() {
        if (!hashCode.HasValue()) {
            TextStyle style = this;
            HashCodeBuilder builder;
            builder = default(HashCodeBuilder);
            builder.Add(GetFlags());
            builder.Add(fontSize.GetHashCode());
            builder.Add(EqualityExtensions.GetOrdinalHashCode(fontName));
            builder.Add(fillColor.GetHashCode());
            builder.Add(strokeColor.GetHashCode());
            builder.Add(shadowColor.GetHashCode());
            builder.Add((int)alignment);
            builder.Add(characterSpacing.GetHashCode());
            builder.Add(wordSpacing.GetHashCode());
            builder.Add(scale.GetHashCode());
            builder.Add(EqualityExtensions.GetSafeHashCode(culture));
            builder.Add(fontFamily.GetHashCode());
            style.hashCode = (CachedValue<int>)(int)builder;
        }
        return (int)hashCode;
    }
    public override bool Equals(object obj) {
        return obj is TextStyle other && Equals(other);
    }
    /// <summary>
    /// Culture is compared by reference, so equal cultures held in different instances make styles
    /// unequal. Line spacing is ignored.
    /// </summary>
    public bool Equals(TextStyle other) {
        return other != null && GetFlags() == other.GetFlags() && fontSize == other.fontSize && fontName == other.fontName && fillColor == other.fillColor && strokeColor == other.strokeColor && shadowColor == other.shadowColor && alignment == other.alignment && characterSpacing == other.characterSpacing && wordSpacing == other.wordSpacing && scale == other.scale && (object)culture == (object)other.culture && fontFamily == other.fontFamily;
    }
    /// <summary>
    /// The first resolver's font is kept, so later calls with another resolver still get the font
    /// created by the first.
    /// </summary>
    public TextFont GetOrCreateFont(FontResolver2 resolver) {
        if (font == null) {
            font = resolver.GetFont(fontName, isBold, isItalic, fontSize);
        }
        return font;
    }
}
