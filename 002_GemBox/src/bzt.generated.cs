/// <summary>
/// Immutable snapshot of one placed glyph: the scaled font node, a code point read from it at
/// construction, three vectors, two size factors, an orientation and a flag. ComputeBounds turns
/// them into a box at a given font size, and ToString formats them for display.
/// </summary>
internal readonly struct GlyphRunInfo
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ScaledNode font;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CodePoint typeface;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 origin;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 advance;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2 glyphOffset;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float emSize;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float scale;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly BaselineKind orientation;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool bold;

    /// <summary>
    /// Parameters land in fields with other names: glyphOffset becomes origin, textOrigin advance,
    /// glyphTextLocation glyphOffset, glyphWidth emSize, glyphHeight scale and writesPath bold.
    /// </summary>
    internal GlyphRunInfo(ScaledNode font, System.Numerics.Vector2 glyphOffset, System.Numerics.Vector2 textOrigin, System.Numerics.Vector2 glyphTextLocation, float glyphWidth, float glyphHeight, BaselineKind writingMode, bool writesPath)
    {
        this.font = font;
        // The code point is read once here and not fetched again later.
        typeface = font.GetTarget().GetCodePoint();
        origin = glyphOffset;
        advance = textOrigin;
        this.glyphOffset = glyphTextLocation;
        emSize = glyphWidth;
        scale = glyphHeight;
        orientation = writingMode;
        bold = writesPath;
    }

    public ScaledNode GetFont()
    {
        return font;
    }

    public CodePoint GetTypeface()
    {
        return typeface;
    }

    public System.Numerics.Vector2 GetOrigin()
    {
        return origin;
    }

    public System.Numerics.Vector2 GetAdvance()
    {
        return advance;
    }

    public System.Numerics.Vector2 GetGlyphOffset()
    {
        return glyphOffset;
    }

    public float GetEmSize()
    {
        return emSize;
    }

    public float GetScale()
    {
        return scale;
    }

    public BaselineKind GetOrientation()
    {
        return orientation;
    }

    public bool IsBold()
    {
        return bold;
    }

    public bool IsItalic()
    {
        return AnnotationEntry.IsComposite(GetTypeface());
    }

    internal Rect2 ComputeBounds(float fontSize)
    {
        // Example: advance (1, 0), glyph offset (0.5, 0) and font size 10 give an offset of (15,
        // 0).
        var glyphTextLocation = (GetAdvance() + GetGlyphOffset()) * fontSize;

        // The font's box is evaluated at the zero origin for this orientation and then shifted by
        // that offset, e.g. a box at (2, -8) becomes (17, -8).
        var glyphAdvanceState = GetFont().Evaluate(GetOrientation(), System.Numerics.Vector2.Zero, fontSize);
        // When IsItalic holds, one extent is replaced: Vertical keeps the width and takes height
        // scale times font size, VerticalRotated uses width 0 with that height, and other
        // orientations keep the height and take width emSize times font size, e.g. 0.6 × 10 = 6.
        if (IsItalic())
        {
            if (GetOrientation() == BaselineKind.Vertical)
                return new(glyphAdvanceState.GetX() + glyphTextLocation.X, glyphAdvanceState.GetY() + glyphTextLocation.Y, glyphAdvanceState.GetWidth(), GetScale() * fontSize);
            else if (GetOrientation() == BaselineKind.VerticalRotated)
                return new(glyphAdvanceState.GetX() + glyphTextLocation.X, glyphAdvanceState.GetY() + glyphTextLocation.Y, default, GetScale() * fontSize);
            else
                return new(glyphAdvanceState.GetX() + glyphTextLocation.X, glyphAdvanceState.GetY() + glyphTextLocation.Y, GetEmSize() * fontSize, glyphAdvanceState.GetHeight());
        }
        else
            return new(glyphAdvanceState.GetX() + glyphTextLocation.X, glyphAdvanceState.GetY() + glyphTextLocation.Y, glyphAdvanceState.GetWidth(), glyphAdvanceState.GetHeight());
    }

    public override string ToString()
    {
        // Flag prefixes are empty when the flag is off, so the text then starts directly with the
        // glyph text.
        string isDescendantGlyph = IsBold() ? ResourceStrings.ResolveString(1898420805) : string.Empty;
        string isCompositeGlyph = IsItalic() ? ResourceStrings.ResolveString(1898442004) : string.Empty;
        var glyphs = GetTypeface();
        var glyphAdvance = GetAdvance();
        return $"{isDescendantGlyph}{isCompositeGlyph}{glyphs.GetText()}{ResourceStrings.ResolveString(1898437289)}{glyphAdvance.X}{ResourceStrings.ResolveString(1898437281)}{glyphAdvance.Y}{ResourceStrings.ResolveString(1898437289)}{GetEmSize()}{ResourceStrings.ResolveString(1898420862)}{GetScale()}";
    }
}
