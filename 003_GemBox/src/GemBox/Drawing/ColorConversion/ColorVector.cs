using System;
using System.Collections.Generic;
using System.Globalization;

namespace GemBox.Drawing.ColorConversion;

/// <summary>
///   Thread safe.
///   Vector.
/// </summary>
internal struct ColorVector : IEquatable<ColorVector>
{
  // X, Y and Z fields mustn't be readonly since solutions like ASP.NET Core like to
  // mutate the page/model/form and then serialize the constructed object into the output.
  // If there's readonly field (in ColorVector), serialization of page/model/form throws an exception.

  /// <summary>
  ///   X component.
  /// </summary>
  public double X;

  /// <summary>
  ///   Y component.
  /// </summary>
  public double Y;

  /// <summary>
  ///   Z component.
  /// </summary>
  public double Z;

  public ColorVector(double X, double Y, double Z)
  {
    this.X = X;
    this.Y = Y;
    this.Z = Z;
  }

  /// <summary>
  /// Reads only the first three items; a shorter list throws and any extra items are ignored.
  /// </summary>
  public ColorVector(IList<double> list)
    : this(list[0], list[1], list[2])
  {}
  
  public static ColorVector? Create(IList<double>? list) => list == null ? null : new ColorVector(list);

  /// <summary>
  /// Exact floating-point comparison, so (1, 1, 0.9999999) does not count as unit.
  /// </summary>
  public bool IsUnit => X == 1 && Y == 1 && Z == 1;

  public void Clamp(DoubleInterval xRange, DoubleInterval yRange, DoubleInterval zRange)
  {
    // Clamp.

    Clamp(ref X, xRange);
    Clamp(ref Y, yRange);
    Clamp(ref Z, zRange);
  }

  /// <summary>
  /// Clamps every component into DoubleInterval.Unit, the range the sRGB output uses.
  /// </summary>
  public void Clamp()
  {
    Clamp(DoubleInterval.Unit, DoubleInterval.Unit, DoubleInterval.Unit);
  }

  private static void Clamp(ref double value, in DoubleInterval interval)
  {
    // Check.

    if (value < interval.Min)
      value = interval.Min;
    else if (value > interval.Max)
      value = interval.Max;
  }

  /// <summary>
  /// Raises each component to its own exponent; a negative base with a fractional exponent gives
  /// NaN.
  /// </summary>
  public void Pow(ColorVector power)
  {
    // Pow.

    X = Math.Pow(X, power.X);
    Y = Math.Pow(Y, power.Y);
    Z = Math.Pow(Z, power.Z);
  }

  public override string ToString()
  {
    // ToString.

    return string.Format(CultureInfo.InvariantCulture,
      "({0}; {1}; {2})", X, Y, Z);
  }

  public override int GetHashCode()
  {
    // Return.

    return HashCode.Combine(X.GetHashCode(), Y.GetHashCode(), Z.GetHashCode());
  }

  /// <summary>
  /// Returns false for any non-ColorVector, including null, so the comparison stays symmetric with
  /// Equals(ColorVector).
  /// </summary>
  public override bool Equals(object? obj)
  {
    // Convert and check.

    if (obj is not ColorVector vector)
      return false;

    // Compare.

    return Equals(vector);
  }
  
  /// <summary>
  /// Exact comparison: NaN components make a vector unequal to itself, while 0.0 and -0.0 compare
  /// equal.
  /// </summary>
  public bool Equals(ColorVector other) => X == other.X && Y == other.Y && Z == other.Z;
  
  public static bool operator ==(ColorVector x, ColorVector y) => x.Equals(y);
  
  public static bool operator !=(ColorVector x, ColorVector y) => !x.Equals(y);

  public static ColorVector operator *(double k, ColorVector v)
  {
    // Multiply.

    return new ColorVector(k * v.X, k * v.Y, k * v.Z);
  }

  public static ColorVector operator +(ColorVector u, ColorVector v)
  {
    // Add.

    return new ColorVector(u.X + v.X, u.Y + v.Y, u.Z + v.Z);
  }
}
