/*
 * Holds an integer point with an extra Tag value, rounding any floating input to the nearest whole
 * number. The plus and minus operators act on all three components. Equality, inequality, Equals
 * and GetHashCode compare only X and Y, so two points that differ only in Tag count as the same
 * point.
 */
using System;
using System.Diagnostics;

#pragma warning disable 0436

internal struct ContourPoint3
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public long X;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public long Y;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public long Tag;
  public ContourPoint3(ContourPoint3 point)
  {
    this.X = point.X;
    this.Y = point.Y;
    this.Tag = point.Tag;
  }

  /// <summary>
  /// Scales and rounds all three components, Tag included. The PointValue overload below copies its
  /// tag without scaling it.
  /// </summary>
  public ContourPoint3(ContourPoint3 point, double scale)
  {
    this.X = (long)
    Math.Round(point.X*scale);
    this.Y = (long)
    Math.Round(point.Y*scale);
    this.Tag = (long)
    Math.Round(point.Tag*scale);
  }

  public ContourPoint3
  (long x, long y, 
  long tag = 0)
  {
    this.X = x;
    this.Y = y;
    this.Tag = tag;
  }

  /// <summary>
  /// Math.Round without a mode rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5
  /// becomes 4.
  /// </summary>
  public ContourPoint3
  (double x, double y, 
  double tag = 0)
  {
    this.X = (long)Math.Round
    (x);
    this.Y = (long)Math.Round
    (y);
    this.Tag = (long)Math.Round
    (tag);
  }

  public ContourPoint3(PointValue point)
  {
    this.X = (long)Math.Round
    (point.x);
    this.Y = (long)Math.Round
    (point.y);
    this.Tag = point.tag;
  }

  public ContourPoint3(PointValue point, double scale)
  {
    this.X = (long)Math.Round
    (point.x*scale);
    this.Y = (long)Math.Round
    (point.y*scale);
    this.Tag = point.tag;
  }

  /// <summary>
  /// Tag is ignored here, so (1, 2, tag 5) == (1, 2, tag 9) is true.
  /// </summary>
  public static bool operator ==
  (ContourPoint3 left, ContourPoint3 right)
  {
    return left.X == right.X&&
    left.Y == right.Y;
  }

  public static bool operator !=
  (ContourPoint3 left, ContourPoint3 right)
  {
    return left.X != right.X||
    left.Y != right.Y;
  }

  public static ContourPoint3 operator +
  (ContourPoint3 left, ContourPoint3 right)
  {
    return new ContourPoint3
    (left.X+right.X, 
    left.Y+right.Y, 
    left.Tag+right.Tag);
  }

  public static ContourPoint3 operator -
  (ContourPoint3 left, ContourPoint3 right)
  {
    return new ContourPoint3
    (left.X-right.X, 
    left.Y-right.Y, 
    left.Tag-right.Tag);
  }

  public override string ToString()
  {
    return $"{this.X}T, {this.Y}M,{this.Tag}B)";
  }

  /// <summary>
  /// Boxed values of any other type, and null, give false; a matching boxed point falls back to the
  /// == operator.
  /// </summary>
  public override readonly bool Equals
  (object obj)
  {
    if(obj != null&&
    obj is ContourPoint3)
    {
      ContourPoint3 other = (ContourPoint3)obj;
      return this == other;
    }
    return false;
  }

  /// <summary>
  /// Only X and Y go into the hash, which keeps it consistent with equality that ignores Tag.
  /// </summary>
  public override readonly int GetHashCode()
  {
    long value = this.X;
    int hash = 
    value.GetHashCode();
    value = this.Y;
    return HashCombiner.Of
    <int, int>
    (hash, 
    value.GetHashCode());
  }
}
