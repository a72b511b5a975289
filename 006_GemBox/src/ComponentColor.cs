/*
 * Immutable colour of up to seven float components with a ColorProfile tag that records how many
 * are meaningful. Slots beyond that count are filled with zero, and equality and hashing compare
 * the tag together with all seven slots. As a result, a one-component 0.5 never equals a
 * three-component (0.5, 0, 0).
 */
using System;
using System.Diagnostics;

internal sealed class ComponentColor : IEquatable<ComponentColor> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ColorProfile kind;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component0;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component1;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component2;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component3;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component5;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float component6;

  /// <summary>
  /// Each public constructor chooses the profile from its argument count. Only 1, 3, 4, 5 and 7
  /// components are offered, so there is no way to build a two- or six-component colour.
  /// </summary>
  public ComponentColor(float value0)
    : this(ColorProfile.OneComponent, value0, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f) {}

  public ComponentColor(float value0, float value1, float value2)
    : this(ColorProfile.ThreeComponents, value0, value1, value2, 0.0f, 0.0f, 0.0f, 0.0f) {}

  public ComponentColor(float value0, float value1, float value2, float value3)
    : this(ColorProfile.FourComponents, value0, value1, value2, value3, 0.0f, 0.0f, 0.0f) {}

  public ComponentColor(float value0, float value1, float value2, float value3, float value4)
    : this(ColorProfile.FiveComponents, value0, value1, value2, value3, value4, 0.0f, 0.0f) {}

  public ComponentColor(float value0, float value1, float value2, float value3, float value4, float value5, float value6)
    : this(ColorProfile.SevenComponents, value0, value1, value2, value3, value4, value5, value6) {}

  /// <summary>
  /// This is the only place that assigns the fields. Since they are readonly, an instance never
  /// changes after construction.
  /// </summary>
  private ComponentColor(
    ColorProfile profile,
    float value0,
    float value1,
    float value2,
    float value3,
    float value4,
    float value5,
    float value6)
  {
    this.kind = profile;
    this.component0 = value0;
    this.component1 = value1;
    this.component2 = value2;
    this.component3 = value3;
    this.component4 = value4;
    this.component5 = value5;
    this.component6 = value6;
  }

  public ColorProfile Kind() => this.kind;

  public float Component0() => this.component0;

  public float Component1() => this.component1;

  public float Component2() => this.component2;

  public float Component3() => this.component3;

  public float Component4() => this.component4;

  public float Component5() => this.component5;

  public float Component6() => this.component6;

  /// <summary>
  /// float.Equals treats NaN as equal to NaN, unlike ==, so colours that contain NaN can still
  /// compare equal and be found again in hashed collections. The kind is compared before the
  /// components, so colours with different component counts are unequal even when their used slots
  /// match.
  /// </summary>
  public bool Equals(ComponentColor other)
  {
    if (other == null)
      return false;
    if ((object) this == (object) other)
      return true;
    if (this.Kind() == other.Kind() && this.Component0().Equals(other.Component0()) && this.Component1().Equals(other.Component1()) && this.Component2().Equals(other.Component2()) && this.Component3().Equals(other.Component3()) && this.Component4().Equals(other.Component4()) && this.Component5().Equals(other.Component5()))
      return this.Component6().Equals(other.Component6());
    return false;
  }

  public override bool Equals(object other) => other is ComponentColor color && this.Equals(color);

  /// <summary>
  /// All seven slot hashes are combined with the kind, which matches the fields Equals compares.
  /// </summary>
  public override int GetHashCode() => HashCombiner.Of<ColorProfile, int, int, int, int, int, int, int>(this.Kind(), this.Component0().GetHashCode(), this.Component1().GetHashCode(), this.Component2().GetHashCode(), this.Component3().GetHashCode(), this.Component4().GetHashCode(), this.Component5().GetHashCode(), this.Component6().GetHashCode());
}
