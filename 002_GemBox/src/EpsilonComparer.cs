#nullable disable
using GemBox.Pdf.Content;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text;

internal sealed class EpsilonComparer : IEqualityComparer<float>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly float tolerance;

  public EpsilonComparer(float tolerance)
  {
    this.tolerance = tolerance;
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public static readonly EpsilonComparer DefaultTolerance = new EpsilonComparer(0.0001f);

  public bool Equals(float x, float y)
  {
    // Exact equality is tested first. That makes equal infinities match, since their difference is
    // NaN.
    if (x.Equals(y))
      return true;
    // The comparison is strict: a difference equal to the tolerance is not equal.
    return Math.Abs(x - y) < this.tolerance;
  }

  public int GetHashCode(float value) => value.GetHashCode();
}
