using System;

internal static class TimeOffsetConverter
{
    public static double ToDecimalMinutes(int? a)
    {
        if (!a.HasValue)
        {
            return double.NaN;
        }

        // Example: 90000 milliseconds gives 1.5 minutes.
        return a.Value / 60000d;
    }

    public static int? FromDecimalMinutes(double a)
    {
        if (!double.IsNaN(a))
        {
            // The result wraps at 21600000 milliseconds, which is 360 minutes.
            return (int) Math.Round(a * 60000d) % 21600000;
        }

        return null;
    }
}
