/*
 * An immutable placement record for a text-decoration box. It holds a font face, font metrics
 * taken from that face when built, and offset vectors, length, thickness, a direction kind and a
 * flag. GetPlacement turns these into a scaled rectangle whose shape depends on whether the font
 * info is vertical and on the box kind.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Numerics;
using System.Text;

internal readonly struct PositionedBox
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontFace font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontMetrics2 fontInfo;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 origin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 extent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 padding;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float length;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float thickness;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextDirection2 boxKind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool flagged;

    internal PositionedBox(FontFace font,
        Vector2 origin,
        Vector2 extent,
        Vector2 padding,
        float length,
        float thickness,
        TextDirection2 boxKind,
        bool flagged)

    {
        this.font = font;
        // The metrics are read once here, so later changes to the font do not reach this value.
        this.fontInfo = font.arti().ztc();
        this.origin = origin;
        this.extent = extent;
        this.padding = padding;
        this.length = length;
        this.thickness = thickness;
        this.boxKind = boxKind;
        this.flagged = flagged;
    }

    public FontFace GetFont() => this.font;

    public FontMetrics2 GetFontInfo() => this.fontInfo;

    public Vector2 GetOrigin() => this.origin;

    public Vector2 GetExtent() => this.extent;

    public Vector2 GetPadding() => this.padding;

    public float GetLength() => this.length;

    public float GetThickness() => this.thickness;

    public TextDirection2 GetBoxKind() => this.boxKind;

    public bool IsFlagged() => this.flagged;

    /// <summary>
    /// The vertical test runs on every call, using the stored font info.
    /// </summary>
    public bool IsVertical() => DrawableBase.zuf(this.GetFontInfo());

    /// <summary>
    /// The offset is (extent + padding) * scale, and the base rectangle comes from the font for
    /// this box kind at the zero origin and the same scale. For example, extent (2,3), padding
    /// (1,1) and scale 2 give an offset of (6,8), which is added to the bounds' left and top.
    /// </summary>
    internal RectF GetPlacement(float scale)
    {
        var offset = (this.GetExtent() + this.GetPadding()) * scale;
        var bounds = this.GetFont().artj(this.GetBoxKind(),
            Vector2.Zero, scale);
        if (this.IsVertical())

        {
            // For vertical font info with the Vertical kind, the width comes from the font bounds
            // and the height is the scaled thickness.
            if (this.GetBoxKind() == TextDirection2.Vertical)

            {
                return new RectF(
                    bounds.GetLeft() + offset.X,
                    bounds.GetTop() + offset.Y,
                    bounds.GetWidth(),
                    this.GetThickness() * scale);
            }

            // The VerticalRotated kind gets zero width and scaled-thickness height.
            if (this.GetBoxKind() == TextDirection2.VerticalRotated)

            {
                return new RectF(
                    bounds.GetLeft() + offset.X,
                    bounds.GetTop() + offset.Y, 0,
                    this.GetThickness() * scale);
            }

            // Any other kind in vertical mode uses the scaled length as width and keeps the
            // bounds' height.
            return new RectF(
                bounds.GetLeft() + offset.X,
                bounds.GetTop() + offset.Y,
                this.GetLength() * scale,
                bounds.GetHeight());
        }

        // Non-vertical font info just shifts the font bounds by the offset.
        return new RectF(bounds.GetLeft() + offset.X, bounds.GetTop() + offset.Y,
            bounds.GetWidth(), bounds.GetHeight());
    }

    /// <summary>
    /// Optional markers for the flag and vertical mode are followed by the font info, the extent's
    /// X and Y, the length and the thickness, joined by resource separators.
    /// </summary>
    public override string ToString() =>
        $"{(this.IsFlagged() ? ResourceStrings.GetString(-1865260454) : string.Empty)}{(this.IsVertical() ? ResourceStrings.GetString(-1865220801) : string.Empty)}{this.GetFontInfo().qzb()}{ResourceStrings.GetString(-1865220374)}{this.GetExtent().X}{ResourceStrings.GetString(-1865220891)}{this.GetExtent().Y}{ResourceStrings.GetString(-1865220374)}{this.GetLength()}{ResourceStrings.GetString(-1865225479)}{this.GetThickness()}";
}
