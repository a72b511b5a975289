namespace GemBox.Pdf;

using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

/// <summary>
/// Represents the padding around the contents of a page or content.
/// </summary>
/// <threadsafety static="true" instance="false"/>
/// <filterpriority>2</filterpriority>
public struct PdfPadding : IEquatable<PdfPadding>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double leftValue, bottomValue, rightValue, topValue;

    /// <summary>
    /// Initializes a new instance of <see cref="PdfPadding"/> with specified padding.
    /// </summary>
    /// <param name="left">The left padding.</param>
    /// <param name="bottom">The bottom padding.</param>
    /// <param name="right">The right padding.</param>
    /// <param name="top">The top padding.</param>
    public PdfPadding(double left, double bottom, double right, double top)
    {
        this.leftValue = left;
        this.bottomValue = bottom;
        this.rightValue = right;
        this.topValue = top;
    }

    /// <summary>
    /// Gets the left padding.
    /// </summary>
    public double Left => this.leftValue;

    /// <summary>
    /// Gets the bottom padding.
    /// </summary>
    public double Bottom => this.bottomValue;

    /// <summary>
    /// Gets the right padding.
    /// </summary>
    public double Right => this.rightValue;

    /// <summary>
    /// Gets the top padding.
    /// </summary>
    public double Top => this.topValue;

    /// <summary>
    /// All four sides equal to 0 under Comparer2 give null, so no entry is written for a zero
    /// padding.
    /// </summary>
    internal PdfArray? ToPdfArray()
    {
        if (DoubleComparison.Comparer2.Equals(this.leftValue, 0d) && DoubleComparison.Comparer2.Equals(this.bottomValue, 0d) && DoubleComparison.Comparer2.Equals(this.rightValue, 0d) && DoubleComparison.Comparer2.Equals(this.topValue, 0d))
            return null;

        // Items are stored in the order left, bottom, right, top, with the same item type as a
        // rectangle array.
        PdfArray item = PdfArray.Create(4);

        item.InsertResolvedItem(0, PdfRectangle.ItemType, PdfNumber.Create(this.leftValue));
        item.InsertResolvedItem(1, PdfRectangle.ItemType, PdfNumber.Create(this.bottomValue));
        item.InsertResolvedItem(2, PdfRectangle.ItemType, PdfNumber.Create(this.rightValue));
        item.InsertResolvedItem(3, PdfRectangle.ItemType, PdfNumber.Create(this.topValue));

        return item;
    }

    /// <summary>
    /// Each side is flipped in sign. Example: (5, 0, 5, 10) becomes (-5, 0, -5, -10).
    /// </summary>
    internal PdfPadding Negate()
    {
        return new PdfPadding(-this.leftValue, -this.bottomValue, -this.rightValue, -this.topValue);
    }

    /// <summary>
    /// Returns a <see cref="String"/> that represents this <see cref="PdfPadding"/>.
    /// </summary>
    /// <returns>A <see cref="String"/> that represents the <see cref="PdfPadding"/>.</returns>
    /// <filterpriority>2</filterpriority>
    public override string ToString()
    {
        return PdfFormatter.FormatInvariant(PdfResourceStrings.ResolveString(1898108388), new object[] { this.leftValue, this.bottomValue, this.rightValue, this.topValue });
    }

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <param name="other">The object to compare to this <see cref="PdfPadding"/>.</param>
    /// <filterpriority>2</filterpriority>
    /// <returns><see langword="true"/> if <paramref name="other"/> and this instance are the same type and
    /// represent the same value; otherwise, <see langword="false"/>.</returns>
    public bool Equals(PdfPadding other)
    {
        // Each side is compared through Comparer2, not with ==, and GetHashCode uses the same
        // comparer so that equal values hash alike.
        return DoubleComparison.Comparer2.Equals(this.leftValue, other.leftValue) && DoubleComparison.Comparer2.Equals(this.bottomValue, other.bottomValue) && DoubleComparison.Comparer2.Equals(this.rightValue, other.rightValue) && DoubleComparison.Comparer2.Equals(this.topValue, other.topValue);
    }

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <param name="obj">The object to compare to this <see cref="PdfPadding"/>.</param>
    /// <filterpriority>2</filterpriority>
    /// <returns><see langword="true"/> if <paramref name="obj"/> and this instance are the same type and
    /// represent the same value; otherwise, <see langword="false"/>.</returns>
    public override bool Equals(object? obj)
    {
        if (obj is PdfPadding padding)
            return this.Equals(padding);

        return false;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
    /// <filterpriority>2</filterpriority>
    public override int GetHashCode()
    {
        // Hashes come from Comparer2 so that they stay consistent with Equals.
        return HashCode.Combine(
            DoubleComparison.Comparer2.GetHashCode(this.leftValue), DoubleComparison.Comparer2.GetHashCode(this.bottomValue),
            DoubleComparison.Comparer2.GetHashCode(this.rightValue), DoubleComparison.Comparer2.GetHashCode(this.topValue));
    }

    /// <summary>
    /// Determines whether the values of two specified <see cref="PdfPadding"/> are equal.
    /// </summary>
    /// <param name="first">The first padding to compare.</param>
    /// <param name="second">The second padding to compare.</param>
    /// <filterpriority>2</filterpriority>
    /// <returns><see langword="true"/> if the values of <paramref name="first"/> and <paramref name="second"/> are equal; otherwise, <see langword="false"/>.</returns>
    public static bool operator ==(PdfPadding first, PdfPadding second)
    {
        return first.Equals(second);
    }

    /// <summary>
    /// Determines whether the values of two specified <see cref="PdfPadding"/> are different.
    /// </summary>
    /// <param name="first">The first padding to compare.</param>
    /// <param name="second">The second padding to compare.</param>
    /// <filterpriority>2</filterpriority>
    /// <returns><see langword="true"/> if the values of <paramref name="first"/> and <paramref name="second"/> are different; otherwise, <see langword="false"/>.</returns>
    public static bool operator !=(PdfPadding first, PdfPadding second)
    {
        return !(first == second);
    }
}
