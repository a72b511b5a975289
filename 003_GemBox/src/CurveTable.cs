/*
 * Fills a table of steps + 1 integers sampling a transfer curve at x = i / steps. The curve is
 * linear up to the break point, then gain · x^gamma − offset, with each value scaled, rounded and
 * shifted down by half the scale.
 */
using System;

internal sealed class CurveTable : LookupTableBase
{
    protected internal CurveTable(int steps, int scale, double breakPoint, double slope, double gain, double gamma, double offset)
        : base(steps + 1, scale)
    {
        int i = -1;
        double step = 1.0 / steps;
        // Entries 0 through linearEnd use the linear formula; for example, breakPoint 0.1 and
        // steps 10 give linearEnd 1.
        int linearEnd = (int)Math.Floor(breakPoint * steps);
        slope *= scale;
        // For scale 255, half is 128, so table values are centred around zero.
        int half = (scale + 1) / 2;
        for (i = 0; i <= linearEnd; i++)
        {
            Values[i] = (int)(Math.Floor(slope * (i * step) + 0.5) - half);
        }

        gain *= scale;
        offset *= scale;
        // i is not reset, so the power segment continues at linearEnd + 1 through steps.
        for (; i <= steps; i++)
        {
            Values[i] = (int)(Math.Floor(gain * Math.Pow(i * step, gamma) - offset + 0.5) - half);
        }
    }

    public static CurveTable Create(int steps, int scale, double breakPoint, double slope, double gain, double gamma, double offset)
    {
        return new CurveTable(steps, scale, breakPoint, slope, gain, gamma, offset);
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder(StringTable.GetLabel(-535564553));

        return builder.Append(']').ToString();
    }
}
