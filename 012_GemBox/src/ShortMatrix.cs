/*
 * An abstract base for per-glyph tables of short values. It stores one value per glyph together
 * with a size number, and it formats them for display in rows of ten. Create chooses the concrete
 * subclass from a field of the input descriptor.
 */
using System.Text;

internal abstract class ShortMatrix : SizedBase
{
  protected internal int rowCount;
  protected internal short[] values;

  protected internal ShortMatrix(int nGlyphs, int size)
    : base((DescriptorBox) null, nGlyphs)
  {
    // One slot per glyph, so GetValue(i) takes i from 0 to nGlyphs - 1 and throws outside that
    // range.
    this.values = new short[nGlyphs];
    this.rowCount = size;
  }

  protected internal ShortMatrix(DescriptorBox input, int nGlyphs, int size)
    : base(input, nGlyphs)
  {
    this.rowCount = size;
    this.values = new short[nGlyphs];
  }

  public override string ToString()
  {
    StringBuilder stringBuilder = new StringBuilder(StringResources.GetString(1104311371));
    // Both appended parts print rowCount, each with its own resource label.
    stringBuilder.Append(StringResources.GetString(1104311393) + this.rowCount.ToString());
    stringBuilder.Append(StringResources.GetString(1104311701) + this.rowCount.ToString());
    return stringBuilder.Append(']').ToString();
  }

  public virtual string FormatMatrix()
  {
    StringBuilder stringBuilder = new StringBuilder(StringResources.GetString(1104311686) + SizedBase.ajum);
    stringBuilder.Append(StringResources.GetString(1104311741) + this.rowCount.ToString() + SizedBase.ajum);
    int index1 = 0;
    // ajuo items are printed in full rows of ten, each prefixed with its starting index; with ajuo
    // = 23, rows 0 and 10 are printed here.
    for (; index1 < this.ajuo / 10; ++index1)
    {
      stringBuilder.Append(StringResources.GetString(1104311721) + (10 * index1).ToString() + StringResources.GetString(1104311762));
      int index2 = 0;
      for (; index2 < 10; ++index2)
        stringBuilder.Append((int) this.values[10 * index1 + index2]).Append(' ');
      stringBuilder.Append(SizedBase.ajum);
    }
    // A final row label is always written, then the remaining ajuo % 10 values (three in the
    // example above). The label is still printed when the remainder is zero.
    stringBuilder.Append(StringResources.GetString(1104311721) + (10 * index1).ToString() + StringResources.GetString(1104311762));
    int index3 = 0;
    for (; index3 < this.ajuo % 10; ++index3)
      stringBuilder.Append(this.values[10 * index1 + index3].ToString() + StringResources.GetString(1104334584));
    stringBuilder.Append(SizedBase.ajum + SizedBase.ajum);
    return stringBuilder.ToString();
  }

  public static ShortMatrix Create(DescriptorBox input, int nGlyphs, int size)
  {
    // A scu value of 1 gives a GammaRamp, and any other value gives a CurveLookupTable.
    if ((int) input.scu == 1)
      return (ShortMatrix) new GammaRamp(input, nGlyphs, size);
    return (ShortMatrix) new CurveLookupTable(input, nGlyphs, size);
  }

  public short GetValue(int i) => this.values[i];
}
