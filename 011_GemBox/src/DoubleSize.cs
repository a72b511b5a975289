/*
 * A double-precision width and height pair with an explicit "unset" state. It converts implicitly
 * to and from the GDI+, SkiaSharp, WPF and Radii size types. On the way in, each source type's
 * empty value becomes Unset; on the way out, Unset becomes that type's empty value. Equality,
 * hashing and formatting all treat every unset value as one value.
 */
using System;
using System.Diagnostics;

internal struct DoubleSize : IEquatable<DoubleSize>, IFormattable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double height;

    public DoubleSize(double width)
        : this(width, width) { }

    public DoubleSize(double width, double height) {
        this.width = width;
        this.height = height;
    }

    #region static fields

    /// <summary>
    /// Uses negative infinity for both sides so that IsUnset, which tests only the width, reports
    /// true.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DoubleSize Unset = new DoubleSize { width = double.NegativeInfinity, height = double.NegativeInfinity };
    #endregion

    #region static methods

    public static implicit operator System.Drawing.SizeF(DoubleSize size) {
        if (size.IsUnset()) {
            return System.Drawing.SizeF.Empty;
        }
        return new System.Drawing.SizeF((float)size.width, (float)size.height);
    }

    /// <summary>
    /// SizeF.IsEmpty is true for a 0×0 size, so a zero size arrives here as Unset, not as (0, 0).
    /// </summary>
    public static implicit operator DoubleSize(System.Drawing.SizeF size) {
        if (size.IsEmpty) {
            return Unset;
        }
        return new DoubleSize(size.Width, size.Height);
    }

    public static implicit operator DoubleSize(System.Drawing.Size size) {
        if (size.IsEmpty) {
            return Unset;
        }
        return new DoubleSize(size.Width, size.Height);
    }

    public static implicit operator Radii(DoubleSize size) {
        if (size.IsUnset()) {
            return Radii.Empty;
        }
        return new Radii((float)size.width, (float)size.height);
    }

    public static implicit operator DoubleSize(Radii size) {
        if (size.IsEmpty()) {
            return Unset;
        }
        return new DoubleSize(size.GetRadiusX(), size.GetRadiusY());
    }

    public static implicit operator SkiaSharp.SKSize(DoubleSize size) {
        if (size.IsUnset()) {
            return SkiaSharp.SKSize.Empty;
        }
        return new SkiaSharp.SKSize((float)size.width, (float)size.height);
    }

    public static implicit operator DoubleSize(SkiaSharp.SKSize size) {
        if (size.IsEmpty) {
            return Unset;
        }
        return new DoubleSize(size.Width, size.Height);
    }

    /// <summary>
    /// WPF's Size.Empty itself holds negative infinities, so an unset value maps to the matching
    /// sentinel.
    /// </summary>
    public static implicit operator System.Windows.Size(DoubleSize size) {
        if (size.IsUnset()) {
            return System.Windows.Size.Empty;
        }
        return new System.Windows.Size(size.width, size.height);
    }

    public static implicit operator DoubleSize(System.Windows.Size size) {
        if (size.IsEmpty) {
            return Unset;
        }
        return new DoubleSize(size.Width, size.Height);
    }
    #endregion

    #region instance properties
    public double GetWidth() => width;
    public void SetWidth(double value) => this.width = value;
    public double GetHeight() => height;
    public void SetHeight(double value) => this.height = value;
    /// <summary>
    /// No guard on height; for example, 4 / 0 gives positive infinity and 0 / 0 gives NaN.
    /// </summary>
    public double GetAspectRatio() => width / height;

    public double GetInverseAspectRatio() => height / width;

    /// <summary>
    /// Any negative width counts as unset, not only the Unset sentinel; for example, (-1, 5) is
    /// unset and its height is ignored.
    /// </summary>
    public bool IsUnset() => width < 0d;

    /// <summary>
    /// All unset values hash to 0, which matches Equals treating them as equal.
    /// </summary>
    public override int GetHashCode() => IsUnset() ? 0 : HashCode.Combine(GetWidth().GetHashCode(), GetHeight().GetHashCode());

    /// <summary>
    /// Two unset values are equal whatever their heights; an unset value never equals a set one.
    /// </summary>
    public bool Equals(DoubleSize other) => IsUnset() ? other.IsUnset() : GetWidth().Equals(other.GetWidth()) && GetHeight().Equals(other.GetHeight());

    public override bool Equals(object obj) => obj is DoubleSize other && Equals(other);

    public override string ToString() => ToString(null, null);

    /// <summary>
    /// Width and height are joined with the provider's list separator. An unset value returns a
    /// fixed lookup string and does not use format.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider) =>
        IsUnset() ?
            StringLookup.Get(-1326087962)
        :
            StringLookup.Get(-1325997478) + GetWidth().ToString(format, formatProvider) + NumberFormatting.GetListSeparator(formatProvider).ToString() + StringLookup.Get(-1325994364) + GetHeight().ToString(format, formatProvider) + StringLookup.Get(-1325996645)
        ;
    #endregion

    #region instance operators

    /// <summary>
    /// Compares the raw fields, so unlike Equals it can tell apart unset values whose heights
    /// differ.
    /// </summary>
    public static bool operator ==(DoubleSize left, DoubleSize right) => left.GetWidth() == right.GetWidth() && left.GetHeight() == right.GetHeight();

    public static bool operator !=(DoubleSize left, DoubleSize right) => !(left == right);
    #endregion
}
