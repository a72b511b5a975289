/*
 * Immutable curve-set data of kind ViewingConditions that holds two Vector3 values and a
 * SurroundKind. Equality needs base CurveSetBase equality plus exact equality of both vectors and
 * the surround kind. The hash combines the same identity and fields, so equal instances hash
 * alike. The CurveSetBase and object overloads of Equals both narrow to the typed one, so an
 * instance never equals another CurveSetBase type.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class ViewingConditionsData : CurveSetBase, IEquatable<ViewingConditionsData> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Vector3 whitePoint;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Vector3 referenceWhite;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly SurroundKind surroundKind;

  public ViewingConditionsData(Vector3 whitePoint, Vector3 referenceWhite, SurroundKind surround)
    : this(whitePoint, referenceWhite, surround, FixedDataKind.Unknown) {}

  public ViewingConditionsData(Vector3 whitePoint, Vector3 referenceWhite, SurroundKind surround, FixedDataKind kind)
    : base(CurveKind.ViewingConditions, kind)
  {
    this.whitePoint = whitePoint;
    this.referenceWhite = referenceWhite;
    this.surroundKind = surround;
  }

  public Vector3 WhitePoint() => this.whitePoint;

  public Vector3 ReferenceWhite() => this.referenceWhite;

  public SurroundKind SurroundKind() => this.surroundKind;

  public override bool Equals(CurveSetBase other) => other is ViewingConditionsData conditions && this.Equals(conditions);

  /// <summary>
  /// Vector3.Equals compares each component exactly, so vectors that differ only by rounding are
  /// unequal.
  /// </summary>
  public bool Equals(ViewingConditionsData other)
  {
    if (other == null)
      return false;
    if ((object) this == (object) other)
      return true;
    return base.Equals((CurveSetBase) other) && this.WhitePoint().Equals(other.WhitePoint()) && this.ReferenceWhite().Equals(other.ReferenceWhite()) && this.SurroundKind() == other.SurroundKind();
  }

  public override bool Equals(object other) => other is ViewingConditionsData conditions && this.Equals(conditions);

  public override int GetHashCode() => HashCombiner.Of<CurveKind, Vector3, Vector3, SurroundKind>(this.GetIdentity(), this.WhitePoint(), this.ReferenceWhite(), this.SurroundKind());
}
