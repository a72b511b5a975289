/*
 * Converts nullable millisecond offsets to fractional minutes and back, mapping null to NaN and
 * NaN to null.
 */
using System;

internal static class TimeOffsetConverter
{
    public static double ToDecimalMinutes(int? milliseconds)
    {
        if (!milliseconds.HasValue)
        {
            return double.NaN;
        }

        return milliseconds.Value / 60000d;
    }

    public static int? FromDecimalMinutes(double minutes)
    {
        if (!double.IsNaN(minutes))
        {
            // Example: 390 minutes gives 23,400,000 % 21,600,000 = 1,800,000.
            return (int) Math.Round(minutes * 60000d) % 21600000;
        }

        return null;
    }
}
