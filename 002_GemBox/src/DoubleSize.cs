/*
 * A mutable pair of double width and height that converts implicitly to and from System.Drawing,
 * SkiaSharp, WPF and PageSize2 sizes. A negative width marks a size as empty; Empty uses negative
 * infinity for both fields, and every conversion maps empty onto the other type's empty value.
 * Equals and GetHashCode treat any two empty sizes as equal.
 */
using System;
using System.Diagnostics;
using System.Drawing;

internal struct DoubleSize : IEquatable<DoubleSize>, IFormattable
{
    /// <summary>
    /// Any size with a negative width counts as empty, not only this value; for example (-1, 5) is
    /// empty.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DoubleSize Empty = new()
    {
        width = double.NegativeInfinity,
        height = double.NegativeInfinity,
    };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double height;

    public DoubleSize(double size)
        : this(size, size)
    {
    }

    public DoubleSize(double width, double height)
    {
        this.width = width;
        this.height = height;
    }

    /// <summary>
    /// The float casts can lose precision, and an empty size becomes SizeF.Empty rather than
    /// carrying negative infinities across.
    /// </summary>
    public static implicit operator SizeF(DoubleSize size) => !size.IsEmpty() ? new SizeF((float)size.width, (float)size.height) : SizeF.Empty;

    public static implicit operator DoubleSize(SizeF size) => !size.IsEmpty ? new DoubleSize(size.Width, size.Height) : Empty;

    public static implicit operator DoubleSize(Size size) => !size.IsEmpty ? new DoubleSize(size.Width, size.Height) : Empty;

    public static implicit operator PageSize2(DoubleSize size) => !size.IsEmpty() ? new PageSize2((float)size.width, (float)size.height) : PageSize2.Empty;

    public static implicit operator DoubleSize(PageSize2 size) => !size.IsEmpty() ? new DoubleSize(size.GetWidth(), size.GetHeight()) : Empty;

    public double GetWidth() => width;

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetHeight() => height;

    public void SetHeight(double value)
    {
        height = value;
    }

    /// <summary>
    /// A zero height gives infinity, or NaN when width is also zero, by IEEE division.
    /// </summary>
    public double GetAspectRatio() => width / height;

    public double GetInverseAspectRatio() => height / width;

    /// <summary>
    /// Only width is tested, so (3, -1) is not empty.
    /// </summary>
    public bool IsEmpty() => width < 0d;

    /// <summary>
    /// All empty sizes hash to 0, keeping the hash consistent with Equals, which treats them as
    /// equal.
    /// </summary>
    public override int GetHashCode() => !IsEmpty() ? HashCode.Combine(GetWidth().GetHashCode(), GetHeight().GetHashCode()) : 0;

    public bool Equals(DoubleSize other) => !IsEmpty() ? GetWidth().Equals(other.GetWidth()) && GetHeight().Equals(other.GetHeight()) : other.IsEmpty();

    public override bool Equals(object obj)
    {
        if (obj is DoubleSize other)
        {
            return Equals(other);
        }

        return false;
    }

    public override string ToString() => ToString(null, null);

    /// <summary>
    /// Empty sizes print one fixed resource string; otherwise width and height are joined with the
    /// list separator of the given provider's culture.
    /// </summary>
    public string ToString(string format, IFormatProvider provider) => !IsEmpty() ? ResourceStrings.ResolveString(1898434001) + GetWidth().ToString(format, provider) + TextUtilities.GetListSeparator(provider).ToString() + ResourceStrings.ResolveString(1898437289) + GetHeight().ToString(format, provider) + ResourceStrings.ResolveString(1898434009) : ResourceStrings.ResolveString(1898285066);

    /// <summary>
    /// This compares raw fields without the empty rule used by Equals, so (-1, 0) == (-2, 0) is
    /// false while Equals returns true.
    /// </summary>
    public static bool operator ==(DoubleSize left, DoubleSize right) => left.GetWidth() == right.GetWidth() && left.GetHeight() == right.GetHeight();

    public static bool operator !=(DoubleSize left, DoubleSize right)
    {
        return !(left == right);
    }

    public static implicit operator SkiaSharp.SKSize(DoubleSize size) => !size.IsEmpty() ? new SkiaSharp.SKSize((float)size.width, (float)size.height) : SkiaSharp.SKSize.Empty;

    public static implicit operator DoubleSize(SkiaSharp.SKSize size) => !size.IsEmpty ? new DoubleSize(size.Width, size.Height) : Empty;

    public static implicit operator System.Windows.Size(DoubleSize size) => !size.IsEmpty() ? new System.Windows.Size(size.width, size.height) : System.Windows.Size.Empty;

    public static implicit operator DoubleSize(System.Windows.Size size) => !size.IsEmpty ? new DoubleSize(size.Width, size.Height) : Empty;
}
