/*
 * An immutable length that is either absolute or a fraction of a size's width or height, resolved
 * against a Size2 when needed. The constructor requires relative amounts to lie between 0 and 1
 * and does not check absolute ones. A float converts implicitly to an absolute measurement.
 */
using System;
using System.Diagnostics;

#nullable disable
internal readonly struct Measurement : IEquatable<Measurement>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float amount;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Measurement.LengthUnit2 unit;

  public Measurement(float amount, Measurement.LengthUnit2 unit)
  {
    if (unit != Measurement.LengthUnit2.Absolute)
      Guard.InRange(amount, 0f, 1f, ResourceStrings.GetString(-1865273197));
    this.amount = amount;
    this.unit = unit;
  }

  public float GetAmount() => this.amount;

  public Measurement.LengthUnit2 GetUnit() => this.unit;

  public static implicit operator Measurement(float amount) => Measurement.Absolute2(amount);

  public static Measurement OfWidth(float amount)
  {
    return new Measurement(amount, Measurement.LengthUnit2.PercentageOfWidth);
  }

  public static Measurement OfHeight(float amount)
  {
    return new Measurement(amount, Measurement.LengthUnit2.PercentageOfHeight);
  }

  public static Measurement Absolute2(float amount)
  {
    return new Measurement(amount, Measurement.LengthUnit2.Absolute);
  }

  /// <summary>
  /// Example: OfWidth(0.5f) resolved against a size whose bvsf returns 200 gives 100. An absolute
  /// amount ignores the size.
  /// </summary>
  public float Resolve(Size2 size)
  {
    switch (this.GetUnit())
    {
      case Measurement.LengthUnit2.PercentageOfWidth:
        return this.GetAmount() * size.bvsf();
      case Measurement.LengthUnit2.PercentageOfHeight:
        return this.GetAmount() * size.bvsh();
      default:
        return this.GetAmount();
    }
  }

  public override string ToString()
  {
    return $"{this.GetAmount()}{ResourceStrings.GetString(-1865273171)}{this.GetUnit()}";
  }

  public override bool Equals(object obj)
  {
    return obj is Measurement other && this.Equals(other);
  }

  public bool Equals(Measurement other)
  {
    // Unit and amount must both match, and the amount is compared with float.Equals, so NaN equals
    // NaN here. Half of the width does not equal half of the height.
    return this.GetUnit() == other.GetUnit() && this.GetAmount().Equals(other.GetAmount());
  }

  public override int GetHashCode()
  {
    return HashCombiner.Of<float, Measurement.LengthUnit2>(this.GetAmount(), this.GetUnit());
  }

  internal enum LengthUnit2
  {
    Absolute = 0,
    PercentageOfWidth = 1,
    PercentageOfHeight = 2,
  }
}
