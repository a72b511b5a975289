/*
 * Radial gradient defined by a start point, an end point, a radius, an extended flag, a coordinate
 * mode and a transform from GradientShader. Besides equality, hashing and formatting, it builds
 * transformed copies. Offset builds a larger copy whose end and radius are stretched by a
 * whole-number factor so the gradient's circles reach every corner of the given bounds. It works
 * in an axis frame where start is the origin and end is (1, 0), calling SolveRadiusScale for each
 * corner.
 */
using System;
using System.Drawing.Drawing2D;
using System.Numerics;
internal sealed class RadialGradient : GradientShader
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly System.Numerics.Vector2 start;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly System.Numerics.Vector2 end;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly double radius;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly bool extended;
  public RadialGradient(System.Numerics.Vector2 start, System.Numerics.Vector2 end, double radius, bool extended, CoordinateMode2 mode, in System.Numerics.Matrix3x2 matrix)
    : base(mode, in matrix)
  {
    this.start = start;
    this.end = end;
    this.radius = radius;
    this.extended = extended;
  }
  public System.Numerics.Vector2 GetStart()
  {
    return this.start;
  }
  public System.Numerics.Vector2 GetEnd()
  {
    return this.end;
  }
  public double GetRadius()
  {
    return this.radius;
  }
  public bool IsExtended()
  {
    return this.extended;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public override GradientType GetKind()
  {
    return GradientType.Radial;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public override bool IsEmpty()
  {
    // Counts as empty when the radius is zero or negative.
    return this.GetRadius() <= 0.0;
  }
  internal override Transformable Offset(in PreciseRect bounds, out int before, out int after)
  {
    double maxScale;
    System.Numerics.Vector2 startPoint = this.GetStart();
    double ratio;
    bool found;
    double scale;
    System.Numerics.Vector2 endPoint = this.GetEnd();
    System.Numerics.Vector2 axis = endPoint - startPoint;
    // Start plus the axis turned 90 degrees, giving the second axis of the local frame.
    System.Numerics.Vector2 normalPoint = startPoint + new System.Numerics.Vector2(-axis.Y, axis.X);
    // Maps (1, 0) to end, (0, 1) to the perpendicular point and the origin to start, so the
    // inverted matrix expresses bounds in axis-length units measured from start.
    System.Numerics.Matrix3x2 axisMatrix = new System.Numerics.Matrix3x2(endPoint.X - startPoint.X, endPoint.Y - startPoint.Y, normalPoint.X - startPoint.X, normalPoint.Y - startPoint.Y, startPoint.X, startPoint.Y);
    System.Numerics.Vector2 extendedEnd;
    // Fails when start equals end or the transform is singular; the gradient then comes back
    // unchanged with both counts zero.
    if (System.Numerics.Matrix3x2.Invert(axisMatrix * this.transform, out System.Numerics.Matrix3x2 inverse))
    {
      PreciseRect localBounds = bounds;
      MatrixExtensions.ApplyToDoubleBounds(in inverse, ref localBounds);
      double axisLength = axis.Length();
      // Radius in axis-length units, e.g. radius 20 over an axis of length 10 gives 2.
      ratio = (this.GetRadius() / axisLength);
      found = false;
      maxScale = 0.0;
      // When the radius equals the axis length, the corner equation degenerates, so a fixed scale
      // of 16 is used instead of solving per corner.
      if (FloatingPointHelpers.IsZero(ratio - 1.0))
      {
        found = true;
        maxScale = 16.0;
      }
      else
      {
        double left = localBounds.GetLeft();
        double top = localBounds.GetTop();
        double right = localBounds.GetRight();
        double bottom = localBounds.GetBottom();
        // Keeps the largest positive scale over the four corners of the local bounds.
        if (RadialGradient.SolveRadiusScale(left, top, ratio, out scale))
        {
          found = true;
          maxScale = scale;
        }
        if (RadialGradient.SolveRadiusScale(right, top, ratio, out scale) && scale > maxScale)
        {
          found = true;
          maxScale = scale;
        }
        if (RadialGradient.SolveRadiusScale(left, bottom, ratio, out scale) && scale > maxScale)
        {
          found = true;
          maxScale = scale;
        }
        if (RadialGradient.SolveRadiusScale(right, bottom, ratio, out scale) && scale > maxScale)
        {
          found = true;
          maxScale = scale;
        }
      }
      // after counts extra gradient lengths: maxScale 2.5 gives after 2, moves end to start +
      // 3·axis and triples the radius. before is always 0.
      if (found && maxScale > 1.0)
      {
        before = 0;
        after = (int) System.Math.Ceiling(maxScale - 1.0);
        System.Numerics.Vector2 gradientStart = this.GetStart();
        extendedEnd = new System.Numerics.Vector2((float) (after + 1), 0.0f);
        return new RadialGradient(gradientStart, MatrixExtensions.TransformPoint(in axisMatrix, in extendedEnd), (after + 1) * ratio * axisLength, this.IsExtended(), this.GetMode(), in this.transform);
      }
      before = 0;
      after = 0;
      return this;
    }
    before = 0;
    after = 0;
    return this;
  }
  /// <summary>
  /// Finds s such that the circle centred at (s, 0) with radius ratio·s passes through (x, y). It
  /// solves (ratio² − 1)s² + 2xs − (x² + y²) = 0, keeps the larger root and returns false when that
  /// root is not positive.
  /// </summary>
  private static bool SolveRadiusScale(double x, double y, double ratio, out double scale)
  {
    double xSquared = x * x;
    double distanceSquared = xSquared + y * y;
    if (FloatingPointHelpers.IsZero(ratio - 1.0))
    {
      if (FloatingPointHelpers.IsZero(x))
      {
        scale = double.NaN;
        return false;
      }
      // With ratio 1 the equation is linear: s = (x² + y²) / (2x), e.g. point (1, 1) gives 1.
      scale = distanceSquared / (2.0 * x);
      return scale > 0.0;
    }
    double denominator = ratio * ratio - 1.0;
    double discriminant = xSquared + denominator * distanceSquared;
    // A negative discriminant means no such circle passes through the point.
    if (discriminant < 0.0)
    {
      scale = double.NaN;
      return false;
    }
    double root = System.Math.Sqrt(discriminant);
    // E.g. ratio 2 and point (3, 0): the discriminant is 36, the roots are −3 and 1, so s is 1,
    // giving a circle centred at (1, 0) with radius 2.
    scale = System.Math.Max((-x - root) / denominator, (-x + root) / denominator);
    return scale > 0.0;
  }
  /// <summary>
  /// Start, end, radius and flag are added before the base class's contribution.
  /// </summary>
  internal override void AddToHash(ref System.HashCode hash)
  {
    hash.Add<int>(this.GetStart().GetHashCode());
    hash.Add<int>(this.GetEnd().GetHashCode());
    hash.Add<int>(this.GetRadius().GetHashCode());
    hash.Add<int>(this.IsExtended().GetHashCode());
    base.AddToHash(ref hash);
  }
  public override bool Equals(Transformable other)
  {
    return this.EqualsRadial(other as RadialGradient);
  }
  public bool EqualsRadial(RadialGradient other)
  {
    // Every field, including mode and transform, must match exactly.
    return other != null && this.GetStart() == other.GetStart() && this.GetEnd() == other.GetEnd() && this.GetRadius() == other.GetRadius() && this.IsExtended() == other.IsExtended() && this.GetMode() == other.GetMode() && this.transform == other.transform;
  }
  public override string Format(string format, System.IFormatProvider provider)
  {
    return string.Format(provider, ResourceStrings.ResolveString(1898283529), (object) this.GetStart().ToString(format, provider), (object) this.GetEnd().ToString(format, provider), (object) this.GetRadius().ToString(format, provider), (object) this.IsExtended(), (object) this.GetMode(), (object) MatrixExtensions.FormatMatrix(in this.transform, format, provider));
  }
  /// <summary>
  /// Replaces the transform rather than combining with it, and returns this when the matrix already
  /// matches.
  /// </summary>
  internal override Transformable ApplyTransform(in System.Numerics.Matrix3x2 matrix)
  {
    if (matrix.Equals(this.transform))
      return this;
    return new RadialGradient(this.GetStart(), this.GetEnd(), this.GetRadius(), this.IsExtended(), this.GetMode(), in matrix);
  }
  /// <summary>
  /// Composes the current transform first and then matrix, in System.Numerics row-vector order.
  /// </summary>
  internal override Transformable ApplyInverseTransform(in System.Numerics.Matrix3x2 matrix)
  {
    System.Numerics.Vector2 gradientStart = this.GetStart();
    System.Numerics.Vector2 gradientEnd = this.GetEnd();
    double gradientRadius = this.GetRadius();
    bool isExtended = this.IsExtended();
    CoordinateMode2 mode = this.GetMode();
    System.Numerics.Matrix3x2 combined = this.transform * matrix;
    return new RadialGradient(gradientStart, gradientEnd, gradientRadius, isExtended, mode, in combined);
  }
  /// <summary>
  /// Chains the current transform, the bounds' matrix and then matrix, and resets the coordinate
  /// mode to the enum's default.
  /// </summary>
  private protected override GradientShader ApplyTransform(in PreciseRect bounds, in System.Numerics.Matrix3x2 matrix)
  {
    System.Numerics.Vector2 gradientStart = this.GetStart();
    System.Numerics.Vector2 gradientEnd = this.GetEnd();
    double gradientRadius = this.GetRadius();
    bool isExtended = this.IsExtended();
    CoordinateMode2 mode = default(CoordinateMode2);
    System.Numerics.Matrix3x2 current = this.transform;
    PreciseRect rect = bounds;
    System.Numerics.Matrix3x2 combined = current * rect.ToMatrix() * matrix;
    return new RadialGradient(gradientStart, gradientEnd, gradientRadius, isExtended, mode, in combined);
  }
  /// <summary>
  /// Returns true when point lies farther than limit from center; delta and its length are output
  /// either way.
  /// </summary>
  public static bool TryComputeDelta(System.Numerics.Vector2 point, System.Numerics.Vector2 center, double limit, out System.Numerics.Vector2 delta, out float length)
  {
    delta = point - center;
    length = delta.Length();
    return length > limit;
  }
  /// <summary>
  /// Moves from origin by distance along delta's direction, e.g. delta (3, 4), length 5 and
  /// distance 10 add (6, 8). length must be nonzero, which a true result from TryComputeDelta with
  /// a non-negative limit ensures.
  /// </summary>
  public static System.Numerics.Vector2 ScaleOffset(System.Numerics.Vector2 origin, double distance, System.Numerics.Vector2 delta, float length)
  {
    return origin + (float) distance / length * delta;
  }
}
