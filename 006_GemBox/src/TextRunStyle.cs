/*
 * Holds the mutable formatting of a text run: glyph, typeface, size, bold and italic flags, paint,
 * spacing, direction flags, index range, level, effects, padding, outline and shadow. The copy
 * constructor rebuilds a style through its setters, creating new outline, shadow and effect-list
 * instances. Two queries derive layout decisions from the typeface's code point, and Describe
 * formats the main fields into an invariant-culture string.
 */
using System;
using System.Collections.Generic;

internal sealed class TextRunStyle {
    private ushort glyphId;
    private FontMetrics2 typeface;
    private int fontSize;
    private bool isBold;
    private bool isItalic;
    /// <summary>
    /// Defaults are scale 1 and -1 for the start index, end index and level.
    /// </summary>
    private int scale = 1;
    private TextDirection3 alignment;
    private Brush5 paint;
    private int spacing;
    private bool isVertical;
    private bool isLocked;
    private bool isRightToLeft;
    private int startIndex = -1;
    private int endIndex = -1;
    private int level = -1;
    /// <summary>
    /// Each instance gets its own list, so a copy made with skipEffects keeps an empty list instead
    /// of the source's effects.
    /// </summary>
    private System.Collections.Generic.List<TextEffect> effects = new System.Collections.Generic.List<TextEffect>();
    private PixelFormatState padding = new PixelFormatState(0, 0, 0, 0);
    public TextRunStyle(Brush5 paint) {
        SetPaint(paint);
    }
    /// <summary>
    /// A null source throws NullReferenceException. Typeface and paint are assigned as they are,
    /// without cloning.
    /// </summary>
    public TextRunStyle(TextRunStyle source, bool skipEffects = false) {
        SetGlyphId(source.GetGlyphId());
        SetTypeface(source.GetTypeface());
        SetFontSize(source.GetFontSize());
        SetScale(source.GetScale());
        SetIsBold(source.GetIsBold());
        SetIsItalic(source.GetIsItalic());
        SetAlignment(source.GetAlignment());
        SetPaint(source.GetPaint());
        SetSpacing(source.GetSpacing());
        SetIsVertical(source.GetIsVertical());
        SetStartIndex(source.GetStartIndex());
        SetEndIndex(source.GetEndIndex());
        SetLevel(source.GetLevel());
        SetIsRightToLeft(source.GetIsRightToLeft());
        SetIsLocked(source.GetIsLocked());
        // Outline and shadow are rebuilt from their parts into new objects, and a null entry stays
        // null in the copy.
        if (source.Outline != null) {
            Outline = new NamedEntry(source.Outline.GetName(), source.Outline.GetCategory(), source.Outline.GetOrder());
        }
        if (source.Shadow != null) {
            Shadow = new ShadowStyle(source.Shadow.GetColor(), source.Shadow.GetDistance(), source.Shadow.GetAngle(), source.Shadow.GetBlur());
        }
        // Effects go into a new list, so adding or removing effects on one style does not change
        // the other.
        if (!skipEffects) {
            SetEffects(new System.Collections.Generic.List<TextEffect>(source.GetEffects()));
        }
        SetPadding(source.GetPadding());
    }
    public ushort GetGlyphId() {
        return glyphId;
    }
    public void SetGlyphId(ushort value) {
        glyphId = value;
    }
    public FontMetrics2 GetTypeface() {
        return typeface;
    }
    public void SetTypeface(FontMetrics2 value) {
        typeface = value;
    }
    public int GetFontSize() {
        return fontSize;
    }
    public void SetFontSize(int value) {
        fontSize = value;
    }
    public bool GetIsBold() {
        return isBold;
    }
    public void SetIsBold(bool value) {
        isBold = value;
    }
    public bool GetIsItalic() {
        return isItalic;
    }
    public void SetIsItalic(bool value) {
        isItalic = value;
    }
    /// <summary>
    /// A locked style never reports a missing glyph. Otherwise the typeface's code point is tested
    /// with IsDefaultIgnorable, so a null typeface throws.
    /// </summary>
    public bool HasMissingGlyph() {
        if (!GetIsLocked()) {
            return CodePointUtils.IsDefaultIgnorable((uint)GetTypeface().GetCodePoint());
        }

        return false;
    }
    /// <summary>
    /// Returns true whenever HasMissingGlyph does. Otherwise it is true only for a style with a
    /// shadow, typeface code point 2503, horizontal layout and a negative end index, such as the
    /// default -1.
    /// </summary>
    public bool NeedsOffsetCorrection() {
        if (!HasMissingGlyph()) {
            if (Shadow != null) {
                if (GetTypeface().GetCodePoint() == 2503 && !GetIsVertical()) {
                    return GetEndIndex() < 0;
                }
            }

            return false;
        }

        return true;
    }
    public int GetScale() {
        return scale;
    }
    public void SetScale(int value) {
        scale = value;
    }
    public TextDirection3 GetAlignment() {
        return alignment;
    }
    public void SetAlignment(TextDirection3 value) {
        alignment = value;
    }
    public Brush5 GetPaint() {
        return paint;
    }
    public void SetPaint(Brush5 value) {
        paint = value;
    }
    public int GetSpacing() {
        return spacing;
    }
    public void SetSpacing(int value) {
        spacing = value;
    }
    public bool GetIsVertical() {
        return isVertical;
    }
    public void SetIsVertical(bool value) {
        isVertical = value;
    }
    public int GetStartIndex() {
        return startIndex;
    }
    public void SetStartIndex(int value) {
        startIndex = value;
    }
    public int GetEndIndex() {
        return endIndex;
    }
    public void SetEndIndex(int value) {
        endIndex = value;
    }
    public int GetLevel() {
        return level;
    }
    public void SetLevel(int value) {
        level = value;
    }
    public System.Collections.Generic.List<TextEffect> GetEffects() {
        return effects;
    }
    public void SetEffects(System.Collections.Generic.List<TextEffect> value) {
        effects = value;
    }
    public PixelFormatState GetPadding() {
        return padding;
    }
    public void SetPadding(PixelFormatState value) {
        padding = value;
    }
    public bool GetIsLocked() {
        return isLocked;
    }
    public void SetIsLocked(bool value) {
        isLocked = value;
    }
    public bool GetIsRightToLeft() {
        return isRightToLeft;
    }
    public void SetIsRightToLeft(bool value) {
        isRightToLeft = value;
    }
    public NamedEntry Outline {
        get {
            return outline;
        }
        set {
            outline = value;
        }
    }
    public ShadowStyle Shadow {
        get {
            return shadow;
        }
        set {
            shadow = value;
        }
    }
    /// <summary>
    /// FormattableString.Invariant keeps number formatting independent of the current culture.
    /// Typeface and paint must both be set, or the call throws.
    /// </summary>
    private string BuildDescription() {
        return System.FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(ResourceStrings.GetString(-1865260323), new object[] { GetGlyphId(), GetTypeface().GetName(), FontMetrics2.GetStyle(GetTypeface()), GetAlignment(), GetPaint().ToDisplayString(), GetSpacing(), GetStartIndex(), GetIsRightToLeft() }));
    }

    internal string Describe() {
        return BuildDescription();
    }
    private NamedEntry outline;
    private ShadowStyle shadow;
}
