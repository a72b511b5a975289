/*
 * Mutable struct holding a width and a height in points, changed only through its private setters.
 * The unit-taking constructor converts both values to points before storing them. WithWidth and
 * WithHeight return new values and leave the original unchanged. Equality, ==, != and the hash
 * code all use the two stored doubles, and ToString formats them with the invariant culture.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct Size2D : IEquatable<Size2D>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double height;

    public Size2D(double width, double height)
    {
        // The struct must be fully assigned before its instance setters can be called, and
        // assigning default does that.
        this = default;
        SetWidth(width);
        SetHeight(height);
    }

    /// <param name="units">Represents unit of lengths for <paramref name="width" /> and <paramref name="height" />.</param>
    public Size2D(double width, double height, GemBox.Document.LengthUnit units)
        : this(GemBox.Document.LengthUnitConverter.Convert(width, units, GemBox.Document.LengthUnit.Point), GemBox.Document.LengthUnitConverter.Convert(height, units, GemBox.Document.LengthUnit.Point))
    { }

    public readonly double Width()
    {
        return width;
    }

    private void SetWidth(double value)
    {
        width = value;
    }

    public readonly double Height()
    {
        return height;
    }

    private void SetHeight(double value)
    {
        height = value;
    }

    internal Size2D WithWidth(double value)
    {
        return new Size2D(value, Height());
    }

    internal Size2D WithHeight(double value)
    {
        return new Size2D(Width(), value);
    }

    public bool Equals(Size2D other)
    {
        // Uses exact double comparison, so a size holding NaN is not equal to itself.
        return Width() == other.Width() && Height() == other.Height();
    }

    public override bool Equals(object obj)
    {
        return obj is Size2D other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCombiner.Of(Width().GetHashCode(), Height().GetHashCode());
    }

    public override string ToString()
    {
        // The format arguments are width and height in centimeters, then width and height in
        // points. For example, a width of 72 points appears as 2.54 and 72.
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865334676),
            GemBox.Document.LengthUnitConverter.Convert(Width(), GemBox.Document.LengthUnit.Point, GemBox.Document.LengthUnit.Centimeter),
            GemBox.Document.LengthUnitConverter.Convert(Height(), GemBox.Document.LengthUnit.Point, GemBox.Document.LengthUnit.Centimeter),
            Width(), Height());
    }

    public static bool operator ==(Size2D a, Size2D b) => a.Equals(b);
    public static bool operator !=(Size2D a, Size2D b) => !(a == b);
}
