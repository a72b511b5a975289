/*
 * Fills a lookup table with a power curve: entry i is (i / (size - 1)) raised to the curve's first
 * parameter, so the inputs span 0 to 1 across the table.
 */
using System;
using System.Text;

internal sealed class GammaLookupTable : LookupTable2
{
    internal double exponent = -1;
    public GammaLookupTable(Curve curve, int size) : base(curve, size)
    {
        exponent = Curve.ToDouble(curve.GetParameter(0));
        for (int i = 0; i < size; i++)
        {
            // For example, with size 5 and exponent 2, entry 2 is 0.5 squared, which is 0.25, and
            // entry 4 is 1.
            Values[i] = (float)Math.Pow((double)i / (size - 1), exponent);
        }
    }
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder("Gamma");
        builder.Append("(").Append(exponent.ToString());
        builder.Append(", n ").Append(this.Values.Length.ToString());
        return builder.Append(']').ToString();
    }
}
