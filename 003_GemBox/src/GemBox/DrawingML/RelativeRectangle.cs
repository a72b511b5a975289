/*
 * An immutable set of four edge values. Equality compares each edge with EqualsApprox, and Default
 * has all four edges at zero.
 */
using System;
using static GemBox.RuntimeHelper;
namespace GemBox.DrawingML;
internal readonly struct RelativeRectangle : IEquatable<RelativeRectangle>
{
    public double Left { get; }
    public double Right { get; }
    public double Top { get; }
    public double Bottom { get; }
    #region Construction
    public RelativeRectangle(double left, double right, double top, double bottom)
    {
        Left = left;
        Right = right;
        Top = top;
        Bottom = bottom;
    }
    public static readonly RelativeRectangle Default = new RelativeRectangle(0, 0, 0, 0);
    #endregion
    #region IEquatable
    public bool Equals(RelativeRectangle other)
    {
        // All four edges must match within tolerance. A difference in any single edge makes the
        // rectangles unequal.
        return EqualsApprox(Left, other.Left) && EqualsApprox(Right, other.Right) &&
            EqualsApprox(Top, other.Top) && EqualsApprox(Bottom, other.Bottom);
    }
    public override bool Equals(object obj)
    {
        return obj is RelativeRectangle other && Equals(other);
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(Left.GetHashCode(), Right.GetHashCode(), Top.GetHashCode(), Bottom.GetHashCode());
    }
    public override string ToString()
    {
        // Each edge is printed with two decimals using the current culture, so 0.125 prints as
        // 0.13 under a '.' culture; this output is not used for equality.
        return string.Format("Left = {0:F2}, Right = {1:F2}, Top = {2:F2}, Bottom = {3:F2}",
            Left, Right, Top, Bottom);
    }
    #endregion
    #region Operators
    public static bool operator ==(RelativeRectangle first, RelativeRectangle second)
    {
        return first.Equals(second);
    }
    public static bool operator !=(RelativeRectangle first, RelativeRectangle second)
    {
        return !(first == second);
    }
    #endregion
}
