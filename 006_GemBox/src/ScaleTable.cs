/*
 * Maps integer paperSize codes to a pair of stored integer extents and converts them to scaled
 * widths and heights, or finds the code whose extents best match a given size. Lookups use the
 * dictionary indexer, so an unknown code throws KeyNotFoundException; IsMissing tells beforehand
 * whether a code is present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal static class ScaleTable
{
    /// <summary>
    /// Each entry stores the smaller extent first and the larger second. FindClosestScale relies on
    /// this after it swaps its inputs into the same order.
    /// </summary>
    private static readonly Dictionary<int, ScaleTable.Dimensions> sizes = new Dictionary<int, ScaleTable.Dimensions>
    {
        { 1, new ScaleTable.Dimensions(12240, 15840) },
        { 5, new ScaleTable.Dimensions(12240, 20160) },
        { 7, new ScaleTable.Dimensions(10440, 15120) },
        { 8, new ScaleTable.Dimensions(16839, 23814) },
        { 9, new ScaleTable.Dimensions(11907, 16839) },
        { 11, new ScaleTable.Dimensions(8391, 11907) },
        { 12, new ScaleTable.Dimensions(14169, 20013) },
        { 17, new ScaleTable.Dimensions(15840, 24480) },
        { 27, new ScaleTable.Dimensions(6237, 12474) },
        { 28, new ScaleTable.Dimensions(9185, 12984) },
        { 34, new ScaleTable.Dimensions(9974, 14169) },
        { 66, new ScaleTable.Dimensions(23814, 33676) },
        { 70, new ScaleTable.Dimensions(5954, 8391) }
    };

    public static bool IsMissing(int paperSize)
    {
        return !ScaleTable.sizes.ContainsKey(paperSize);
    }

    /// <summary>
    /// Scales by 1/1440. In portrait the horizontal value uses the second, larger extent, so code 1
    /// gives 15840 / 1440 = 11 horizontally in portrait and 8.5 otherwise.
    /// </summary>
    public static double GetHorizontal(int paperSize, bool portrait)
    {
        double num = 0.0006944444444444445;
        return ScaleTable.GetWidth(ScaleTable.sizes[paperSize], portrait, num);
    }

    public static double GetVertical(int paperSize, bool portrait)
    {
        double num = 0.0006944444444444445;
        return ScaleTable.GetHeight(ScaleTable.sizes[paperSize], portrait, num);
    }

    /// <summary>
    /// Follows the same orientation rule as GetHorizontal and GetVertical but scales by 0.05: code
    /// 1 in portrait gives width 792 and height 612.
    /// </summary>
    public static void GetScaledExtents(int paperSize, bool portrait, out double width, out double height)
    {
        ScaleTable.GetExtents(ScaleTable.sizes[paperSize], portrait, 0.05, out width, out height);
    }

    /// <summary>
    /// Returns the code that minimises the larger of the two extent differences, with ties going to
    /// the entry met later in the loop. It returns -1 only when no entry is accepted, as with NaN
    /// input. remainder comes back in the caller's units.
    /// </summary>
    public static int FindClosestScale(double width, double height, out double remainder)
    {
        if (width > height)
        {
            StringJoiner2.Swap<double>(ref width, ref height);
        }
        // Divides by the same 0.05 used in GetScaledExtents, so a 612 x 792 input becomes 12240 x
        // 15840. That matches code 1 with remainder 0, which stops the loop early.
        double num = width / 0.05;
        double num2 = height / 0.05;
        remainder = double.MaxValue;
        int num3 = -1;
        foreach (KeyValuePair<int, ScaleTable.Dimensions> keyValuePair in ScaleTable.sizes)
        {
            ScaleTable.Dimensions value = keyValuePair.Value;
            double num4 = Math.Abs((double)value.GetFirst() - num);
            double num5 = Math.Abs((double)value.GetSecond() - num2);
            // Both differences must be within the current best, so an entry is taken exactly when
            // its larger difference is no worse.
            if (num4 <= remainder && num5 <= remainder)
            {
                remainder = Math.Max(num4, num5);
                num3 = keyValuePair.Key;
            }
            if (remainder == 0.0)
            {
                break;
            }
        }
        remainder *= 0.05;
        return num3;
    }

    private static void GetExtents(ScaleTable.Dimensions size, bool portrait, double scale, out double width, out double height)
    {
        width = ScaleTable.GetWidth(size, portrait, scale);
        height = ScaleTable.GetHeight(size, portrait, scale);
    }

    private static double GetWidth(ScaleTable.Dimensions size, bool portrait, double scale)
    {
        double num;
        if (portrait)
        {
            num = (double)size.GetSecond();
        }
        else
        {
            num = (double)size.GetFirst();
        }
        return num * scale;
    }

    private static double GetHeight(ScaleTable.Dimensions size, bool portrait, double scale)
    {
        double num;
        if (portrait)
        {
            num = (double)size.GetFirst();
        }
        else
        {
            num = (double)size.GetSecond();
        }
        return num * scale;
    }

    private struct Dimensions
    {
        public Dimensions(int cx, int cy)
        {
            this.first = cx;
            this.second = cy;
        }

        public int GetFirst()
        {
            return this.first;
        }

        public int GetSecond()
        {
            return this.second;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int first;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int second;
    }
}
