/*
 * Axis-aligned rectangle stored as a lower-left corner plus width and height, with Right and Top
 * derived on demand. Union merges many rectangles into one bounding box, Inflate grows or shrinks
 * one in place, and equality and hashing both go through PdfDoubleComparer rather than exact
 * double comparison. Implicit and explicit conversions move between this corner-plus-size form and
 * PdfRectangle, which is built from two corner points.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

[DebuggerDisplay("(Left = {left}, Bottom = {bottom}) [Width = {width}, Height = {height}]")]
[SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
internal struct PdfRect : IEquatable<PdfRect>
{
    /// <summary>
    /// Lower-left x; these internal mutable fields let Inflate change the struct in place, which
    /// only affects the variable it is called on, since this is a value type.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double left;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double bottom;

    /// <summary>
    /// Width and height are kept non-negative by the constructor and by the clamping in Inflate.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double height;

    public PdfRect(double left, double bottom, double width, double height)
    {
        this.left = left;
        this.bottom = bottom;
        // A NaN argument also throws here, because NaN >= 0 is false.
        this.width = width >= 0 ? width : throw new ArgumentOutOfRangeException(nameof(width), width, "Argument is less than zero.");
        this.height = height >= 0 ? height : throw new ArgumentOutOfRangeException(nameof(height), height, "Argument is less than zero.");
    }

    public double Left => this.left;

    public double Bottom => this.bottom;

    public double Right => this.left + this.width;

    public double Top => this.bottom + this.height;

    public double Width => this.width;

    public double Height => this.height;

    /// <summary>
    /// A default instance has zero width and height, so it counts as empty.
    /// </summary>
    public bool IsEmpty => this.width == 0 || this.height == 0;

    /// <summary>
    /// Builds the smallest rectangle that covers every input. For example, (0,0,2,2) and (1,1,3,1)
    /// give minX 0, minY 0, maxX 4, maxY 2, so the result is (0,0,4,2).
    /// </summary>
    internal static PdfRect Union(IEnumerable<PdfRect> boundsEnumerable)
    {
        var minX = double.MaxValue;
        var minY = double.MaxValue;
        var maxX = double.MinValue;
        var maxY = double.MinValue;

        foreach (var bounds in boundsEnumerable)
        {
            var left = bounds.Left;
            var bottom = bounds.Bottom;
            var right = bounds.Right;
            var top = bounds.Top;

            if (minX > left)
                minX = left;
            if (minY > bottom)
                minY = bottom;

            if (maxX < right)
                maxX = right;
            if (maxY < top)
                maxY = top;
        }

        // An empty sequence leaves minX at its start value, so default (all zeros) is returned
        // instead of a rectangle spanning the whole double range.
        if (minX == double.MaxValue)
            return default;

        return new PdfRect(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// Inflates the <see cref="PdfRect"/> by the specified amount.
    /// </summary>
    internal void Inflate(double value)
    {
        // Make sure results of subtraction and addition are the same as with padding.
        this.left -= value;
        // A negative value shrinks the rectangle. For example, (0,0,4,2) inflated by -3 moves the
        // corner to (3,3) and clamps width 4-6 and height 2-6 to 0.
        this.bottom -= value;
        this.width += value;
        this.width += value;
        this.height += value;
        this.height += value;

        if (this.width < 0)
            this.width = 0;
        if (this.height < 0)
            this.height = 0;
    }

    /// <inheritdoc cref="Inflate(double)"/>
    internal void Inflate(PdfPadding padding)
    {
        // Make sure results of subtraction and addition are the same as when the bounds is inflated by the specified value.
        this.left -= padding.Left;
        this.bottom -= padding.Bottom;
        this.width += padding.Left;
        this.width += padding.Right;
        this.height += padding.Top;
        this.height += padding.Bottom;

        if (this.width < 0)
            this.width = 0;
        if (this.height < 0)
            this.height = 0;
    }

    /// <summary>
    /// The numbers are formatted with the current culture, because they are concatenated as
    /// strings.
    /// </summary>
    public override string ToString() => "(" + this.left + "; " + this.bottom + ") [" + this.width + "; " + this.height + "]";

    public bool Equals(PdfRect other) => PdfDoubleComparer.Default.Equals(this.left, other.left) &&
                                         PdfDoubleComparer.Default.Equals(this.bottom, other.bottom) &&
                                         PdfDoubleComparer.Default.Equals(this.width, other.width) &&
                                         PdfDoubleComparer.Default.Equals(this.height, other.height);

    public override bool Equals(object obj) => obj is PdfRect other && Equals(other);

    /// <summary>
    /// The hash is built from the same comparer as Equals.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(
        PdfDoubleComparer.Default.GetHashCode(this.left),
        PdfDoubleComparer.Default.GetHashCode(this.bottom),
        PdfDoubleComparer.Default.GetHashCode(this.width),
        PdfDoubleComparer.Default.GetHashCode(this.height)
    );

    public static bool operator ==(PdfRect first, PdfRect second) => first.Equals(second);

    public static bool operator !=(PdfRect first, PdfRect second) => !(first == second);

    /// <summary>
    /// A null PdfRectangle becomes an empty default rectangle instead of throwing.
    /// </summary>
    public static implicit operator PdfRect(PdfRectangle? rectangle) => rectangle == null ? default : new PdfRect(rectangle.Left, rectangle.Bottom, rectangle.Width, rectangle.Height);

    public static explicit operator PdfRectangle(PdfRect rect)
    {
        return PdfRectangle.Create(
            rect.left,
            rect.bottom,
            rect.left + rect.width,
            rect.bottom + rect.height
        );
    }
}
