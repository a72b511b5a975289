/*
 * Immutable placement record for one glyph run: the font, the character read from it at
 * construction, origin, margin and padding offsets, an angle, a width, a cml orientation and a
 * rotation flag. CreateBox asks the font for a box at a given scale and shifts it by margin plus
 * padding at the same scale. For vertical faces it replaces the box's third or fourth value with
 * values stored here. ToString joins these fields for display.
 */
using System.Diagnostics;
using System.Numerics;

internal readonly struct PlacedGlyphRun
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ggo font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CodePoint typeface;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 origin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 margin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 padding;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float angle;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly cml orientation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool isRotated;

    internal PlacedGlyphRun(
        ggo a,
        Vector2 b,
        Vector2 c,
        Vector2 d,
        float e,
        float f,
        cml g,
        bool h)
    {
        font = a;
        // The character is read once here and not on each GetTypeface call.
        typeface = a.bgmx().GetCharacter();

        origin = b;
        margin = c;
        padding = d;
        angle = e;
        width = f;
        orientation = g;
        isRotated = h;
    }

    public ggo GetFont() => font;
    public CodePoint GetTypeface() => typeface;

    public Vector2 GetOrigin() => origin;
    public Vector2 GetMargin() => margin;
    public Vector2 GetPadding() => padding;
    public float GetAngle() => angle;
    public float GetWidth() => width;

    public cml GetOrientation() => orientation;
    public bool IsRotated() => isRotated;

    public bool IsVerticalFace() => GlyphRun.IsZeroWidth(GetTypeface());

    /// <summary>
    /// a scales the offsets and the font box, and also any stored width or angle put into the
    /// result. Example: margin (1,2), padding (3,0) and a = 2 shift the box by (8,4).
    /// </summary>
    internal PathSegment2 CreateBox(float a)
    {
        Vector2 b = (GetMargin() + GetPadding()) * a;
        PathSegment2 c = GetFont().bgmy(GetOrientation(), Vector2.Zero, a);

        // A vertical face is a character that GlyphRun.IsZeroWidth accepts. Vertical keeps the
        // box's third value and uses the scaled width as the fourth. VerticalRotated uses 0 as the
        // third value, and other orientations use the scaled angle as the third and keep the
        // fourth.
        if (IsVerticalFace())
        {
            if (GetOrientation() == cml.Vertical)
            {
                return new PathSegment2(
                    c.bmuw() + b.X,
                    c.bmux() + b.Y,
                    c.bmuy(),
                    GetWidth() * a);
            }
            else if (GetOrientation() == cml.VerticalRotated)
            {
                return new PathSegment2(
                    c.bmuw() + b.X,
                    c.bmux() + b.Y,
                    0f,
                    GetWidth() * a);
            }
            else
            {
                return new PathSegment2(
                    c.bmuw() + b.X,
                    c.bmux() + b.Y,
                    GetAngle() * a,
                    c.bmuz());
            }
        }

        // Other characters keep the font box as it is, apart from the offset.
        return new PathSegment2(
            c.bmuw() + b.X,
            c.bmux() + b.Y,
            c.bmuy(),
            c.bmuz());
    }

    public override string ToString()
    {
        string a = IsRotated() ? StringTable.GetLabel(-535606021) : string.Empty;
        string b = IsVerticalFace() ? StringTable.GetLabel(-535622726) : string.Empty;
        Vector2 c = GetMargin();

        CodePoint d = GetTypeface();
        return $"{a}{b}{d.benv()}{StringTable.GetLabel(-535622646)}{c.X}{StringTable.GetLabel(-535625524)}{c.Y}{StringTable.GetLabel(-535622646)}{GetAngle()}{StringTable.GetLabel(-535606028)}{GetWidth()}";
    }
}
