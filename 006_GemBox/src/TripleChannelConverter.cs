/*
 * Converts an input point inside its domain into output channels. It obtains three components from
 * the base class, and each output channel gets ColorConverter.Combine of those components with
 * that channel's entries from the three factor arrays. A point outside the domain, or one the base
 * class cannot split into components, returns false and leaves the output unchanged.
 */
using System;

#nullable disable
internal sealed class TripleChannelConverter : ColorConverter
{
  private readonly double[] firstFactors;
  private readonly double[] secondFactors;
  private readonly double[] thirdFactors;

  public TripleChannelConverter(
    double a,
    double b,
    double c,
    double d,
    double e,
    double f,
    double g,
    double h,
    double i,
    double j,
    double k,
    double[] l,
    double[] m,
    double[] n)
    : base(a, b, c, d, e, f, g, h, i, j, k)
  {
    this.firstFactors = l;
    this.secondFactors = m;
    this.thirdFactors = n;
  }

  public override bool TryConvert(double a, double b, Span<double> c)
  {
    double d;
    double e;
    double f;
    if (this.IsInDomain(a, b) && this.TryGetComponents(a, b, out d, out e, out f))
    {
      // Each factor array needs at least c.Length entries, since every output index reads all
      // three.
      for (int index = 0; index < c.Length; ++index)
        c[index] = ColorConverter.Combine(d, e, f, this.firstFactors[index], this.secondFactors[index], this.thirdFactors[index]);
      return true;
    }
    return false;
  }
}
