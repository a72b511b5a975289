/*
 * Immutable value that applies shape paint settings to a graphics target. It first applies
 * properties with dimensionLimit, then sets stroke and fill from shapeIndicator and isClipped.
 * Equality compares all four fields, with properties compared by reference.
 */
using System;

internal readonly struct ShapePaint : IEquatable<ShapePaint>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly CellReference2 properties;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double dimensionLimit;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Brush3 shapeIndicator;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isClipped;

    internal ShapePaint(CellReference2 properties, double dimensionLimit, Brush3 shapeIndicator, bool isClipped)
    {
        this.properties = properties;
        this.dimensionLimit = dimensionLimit;
        this.shapeIndicator = shapeIndicator;
        this.isClipped = isClipped;
    }

    internal void Draw(IColorProperty g)
    {
        EntryApplier.aago(g, this.properties, this.dimensionLimit, false);

        // A zero stroke weight sets paint operation None and skips all the stroke setup below.
        double strokeWeight = this.shapeIndicator.borl();
        if (strokeWeight == 0d)
        {
            EntryApplier.aagp(g, PaintOperation.None, false);
            return;
        }

        ColorValue2 strokeColor; Value2 strokeDashStyleType;
        // One call yields the stroke color and, through the out parameter, the dash style.
        strokeColor = GraphicsExtensions.ToColorWithProfile(this.shapeIndicator, out strokeDashStyleType);

        EntryApplier.aafw(g, strokeColor, false);
        EntryApplier.aafx(g, strokeWeight, false);
        EntryApplier.aahb(g, strokeDashStyleType, false);

        // Clipped shapes are filled and stroked and get further calls with the same color and
        // weight; otherwise only a fill is done.
        if (this.isClipped)
        {
            EntryApplier.aagp(g, PaintOperation.FillStroke, false);
            EntryApplier.aagb(g, strokeColor, false);
            EntryApplier.aagi(g, strokeWeight, false);
            // This value scales with dimensionLimit: a limit of 50 gives 1.0.
            EntryApplier.aagc(g, 0.02 * this.dimensionLimit, false);
        }
        else
            EntryApplier.aagp(g, PaintOperation.Fill, false);
    }

    public override bool Equals(object other)
    {
        if (other is ShapePaint)
        {
            ShapePaint otherProperties = (ShapePaint)other;
            return this.Equals(otherProperties);
        }

        return false;
    }

    public bool Equals(ShapePaint other)
    {
        // properties is compared by reference identity, not by its own Equals, and dimensionLimit
        // uses exact double equality.
        return (object)properties == (object)other.properties && dimensionLimit == other.dimensionLimit && shapeIndicator == other.shapeIndicator && isClipped == other.isClipped;
    }

    public override int GetHashCode()
    {
        // Hashes each field that Equals compares, so values that are equal hash equally.
        return HashBuilder.Combine<int, int, int, int>(properties.GetHashCode(), dimensionLimit.GetHashCode(), shapeIndicator.GetHashCode(), isClipped.GetHashCode());
    }

    public override string ToString()
    {
        return string.Format((IFormatProvider)null, "{{ Properties = {0}, DimensionLimit = {1}, ShapeIndicator = {2:F}, IsClipped = {3} }}", properties.chdz(), dimensionLimit, shapeIndicator, isClipped);
    }
}
