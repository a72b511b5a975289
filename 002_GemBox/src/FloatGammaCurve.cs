/*
 * Fills Values with numEntries samples of x raised to gamma, for x evenly spaced from 0 to 1, with
 * gamma read from the table's first fixed-point entry.
 */
using System;
using System.Text;

internal sealed class FloatGammaCurve : SampleBuffer
{
    internal double gamma = -1d;

    public FloatGammaCurve(GlyphIndexTable table, int numEntries) : base(table, numEntries)
    {
        gamma = GlyphIndexTable.FromFixedPoint(table.GetEntry(0));

        // Fills gamma exponent LUT.
        for (int i = 0; i < numEntries; i++)
            Values[i] = (float)Math.Pow(i / (double)(numEntries - 1), gamma);
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(ResourceStrings.ResolveString(1898395845));
        builder.Append(ResourceStrings.ResolveString(1898395886) + gamma.ToString());
        builder.Append(ResourceStrings.ResolveString(1898396652) + Values.Length.ToString());
        return builder.Append(']').ToString();
    }
}
