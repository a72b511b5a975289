/*
 * Pairs a Row with an adjustable scale, which GetLength reports, and a fixed array of CellLayout
 * slots sized to row.zfp() at construction. The indexer returns a reference into that array, so
 * assignments through it change the stored entry.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;


internal sealed class ScalingContext : ContextBase
{
  private readonly Row row;
  private readonly CellLayout[] layouts;
  private double scale;

  public ScalingContext(Row row, double scale, bool flag)
    : base(flag)
  {
    this.row = row;
    this.SetScale(scale);
    // The slot count is fixed here, so an index at or past zfp()'s count at construction throws.
    this.layouts = new CellLayout[row.zfp().Count];
  }

  public double GetScale() => this.scale;

  public void SetScale(double value) => this.scale = value;

  [IndexerName("dejk")]
  public ref CellLayout this[int index] => ref this.layouts[index];

  [SpecialName]
  public override bool __n8fbfb7cebeeb0fe09a699ea6() => this.row.zfy();

  [SpecialName]
  public override double GetLength()
  {
    return this.GetScale();
  }

  /// <inheritdoc />
  public override string ToString()
  {
    return string.Format((IFormatProvider) CultureInfo.InvariantCulture, StringTable.GetLabel(-535805059), (object) this.GetScale(), (object) this.__n8fbfb7cebeeb0fe09a699ea6(), (object) this.wug());
  }
}
