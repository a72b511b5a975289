/*
 * Builds a byte lookup table of maximum + 1 entries: indices up to linearEnd follow a straight
 * line of the given slope, and the rest follow scale × (index / maximum)^gamma − offset.
 */
using System;

internal sealed class GammaTable2 : ShortBuffer
{
    protected internal GammaTable2(int linearEnd, double slope, int maximum, double scale, double gamma, double offset) : base(maximum + 1, (byte)0)
    {
        double step = 1.0 / (float)maximum;
        int index = 0;
        while (index <= linearEnd)
        {
            // Adding 0.5 before Math.Floor rounds to the nearest value; slope 2.5 at index 3 gives
            // floor(8.0) = 8.
            this.arsc[index] = (byte)Math.Floor(slope * (double)index + 0.5);
            ++index;
        }
        while (index <= maximum)
        {
            this.arsc[index] = (byte)Math.Floor(scale * Math.Pow((double)index * step, gamma) - offset + 0.5);
            ++index;
        }
    }

    public static GammaTable2 Create(int linearEnd, double slope, int maximum, double scale, double gamma, double offset)
    {
        return new GammaTable2(linearEnd, slope, maximum, scale, gamma, offset);
    }
}
