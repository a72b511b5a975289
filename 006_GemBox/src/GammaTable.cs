/*
 * Builds a lookup table of count evenly spaced samples of a power curve. The exponent is read from
 * the first item of the source data, and ToString reports the exponent and the table length.
 */
using System;
using System.Text;

internal sealed class GammaTable : ValueBuffer
{
    /// <summary>
    /// Stays -1.0 only until the constructor replaces it with the first data item converted by
    /// BorderSide.ToNumber.
    /// </summary>
    internal double Exponent = -1.0;

    public GammaTable(BorderSide paletteNotchesData, int count) : base(paletteNotchesData, count)
    {
        this.Exponent = BorderSide.ToNumber(paletteNotchesData.GetItem(0));
        for (int i = 0; i < count; i++)
        {
            // Sample i is (i/(count-1)) raised to Exponent, so both ends of the input range 0..1
            // are covered. For example, count 5 and Exponent 2 give 0, 0.0625, 0.25, 0.5625 and 1.
            this.Values[i] = (float)Math.Pow((double)i / (double)(count - 1), this.Exponent);
        }
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(ResourceStrings.GetString(-1865170235));
        stringBuilder.Append(ResourceStrings.GetString(-1865170628) + this.Exponent.ToString());
        stringBuilder.Append(ResourceStrings.GetString(-1865170370) + this.Values.Length.ToString());
        return stringBuilder.Append(']').ToString();
    }
}
