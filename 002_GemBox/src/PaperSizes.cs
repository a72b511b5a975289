/*
 * Looks up page sizes by integer id in a fixed table stored in twips and converts them for
 * callers. The inch getters scale by 1/1440. GetSizeInches scales by 0.05, so it returns points at
 * 20 twips each. FindClosestSize goes the other way, turning a size in points into twips to find
 * the nearest table entry. Unknown ids throw KeyNotFoundException from the dictionary lookups, so
 * callers check IsUnknownSize first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal static class PaperSizes
{
    private const double TwipsToInches = 1.0 / 1440;

    /// <summary>
    /// Width and height are in twips, with the shorter side first; 12240 by 15840 is 8.5 by 11
    /// inches.
    /// </summary>
    private static readonly Dictionary<int, PaperSize> KnownSizes = new Dictionary<int, PaperSize>()
    {
        { 1, new PaperSize(12240, 15840) },
        { 5, new PaperSize(12240, 20160) },
        { 7, new PaperSize(10440, 15120) },
        { 8, new PaperSize(16839, 23814) },
        { 9, new PaperSize(11907, 16839) },
        { 11, new PaperSize(8391, 11907) },
        { 12, new PaperSize(14169, 20013) },
        { 17, new PaperSize(15840, 24480) },
        { 27, new PaperSize(6237, 12474) },
        { 28, new PaperSize(9185, 12984) },
        { 34, new PaperSize(9974, 14169) },
        { 66, new PaperSize(23814, 33676) },
        { 70, new PaperSize(5954, 8391) }
    };

    public static bool IsUnknownSize(int id)
    {
        return !KnownSizes.ContainsKey(id);
    }

    public static double GetWidthInches(int id, bool portrait)
    {
        return ComputeWidth(KnownSizes[id], portrait, TwipsToInches);
    }

    public static double GetHeightInches(int id, bool portrait)
    {
        return ComputeHeight(KnownSizes[id], portrait, TwipsToInches);
    }

    public static void GetSizeInches(int id, bool portrait, out double width, out double height)
    {
        ComputeSize(KnownSizes[id], portrait, 0.05, out width, out height);
    }

    public static int FindClosestSize(double width, double height, out double bestMatchDistance)
    {
        // Ordering the pair as width ≤ height matches the table's short-side-first layout, so
        // orientation does not matter.
        if (width > height) TextUtilities.Swap(ref width, ref height);

        double widthIndex = width / 0.05;
        double heightIndex = height / 0.05;

        bestMatchDistance = double.MaxValue;
        int bestMatchId = -1;

        foreach (var item in KnownSizes)
        {
            var entry = item.Value;

            double widthDistance = Math.Abs(entry.GetWidth() - widthIndex);
            double heightDistance = Math.Abs(entry.GetHeight() - heightIndex);

            // An entry wins when both distances are within the best so far, which keeps the
            // smallest larger-side error; ties go to the entry seen later. An input of 612 by 792
            // points becomes 12240 by 15840 twips and matches id 1 with distance 0.
            if (widthDistance <= bestMatchDistance && heightDistance <= bestMatchDistance)
            {
                bestMatchDistance = Math.Max(widthDistance, heightDistance);
                bestMatchId = item.Key;
            }

            // Perfect match.
            if (bestMatchDistance == 0) break;
        }

        // Converts the distance back from twips to points.
        bestMatchDistance *= 0.05;

        return bestMatchId;
    }

    private static void ComputeSize(
        PaperSize
            size, bool portrait, double unit, out double width, out double height)
    {
        width = ComputeWidth(size, portrait, unit);
        height = ComputeHeight(size, portrait, unit);
    }

    /// <summary>
    /// With portrait true, the stored height is returned as the width, swapping the sides.
    /// </summary>
    private static double ComputeWidth(
            PaperSize size, bool portrait, double unit)
        => (portrait ? size.GetHeight() : size.GetWidth()) * unit;

    private static double ComputeHeight(
            PaperSize size, bool portrait, double unit)
        => (portrait ? size.GetWidth() : size.GetHeight()) * unit;

    private readonly struct PaperSize
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int height;

        public PaperSize(int w, int h)
        {
            width = w;
            height = h;
        }

        public int GetWidth() => width;

        public int GetHeight() => height;
    }
}
