using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
#region ReSharper warnings
#pragma warning disable 3021
#endregion
#pragma warning disable 1591
/// <summary>
/// Paper dimensions are kept as integers in units of 1/1440 inch; for key 1, 12240 / 1440 = 8.5 and
/// 15840 / 1440 = 11.
/// </summary>
internal static class PaperSizes
{
    /// <summary>
    /// Width is always the shorter side in the table; rotation is applied only when reading values
    /// out.
    /// </summary>
    struct Dimensions
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int height;

        public Dimensions(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int GetWidth()
        {
            return width;
        }

        public int GetHeight()
        {
            return height;
        }
    }

    /// <summary>
    /// Keys not listed here have no dimensions; check HasNoSize first, because the getters index
    /// the dictionary and throw KeyNotFoundException on an unknown key.
    /// </summary>
    private static readonly Dictionary<int, Dimensions> sizes =
        new Dictionary<int, Dimensions>()
        {
            { 1, new Dimensions(12240, 15840) },
            { 5, new Dimensions(12240, 20160) },
            { 7, new Dimensions(10440, 15120) },
            { 8, new Dimensions(16839, 23814) },
            { 9, new Dimensions(11907, 16839) },
            { 11, new Dimensions(8391, 11907) },
            { 12, new Dimensions(14169, 20013) },
            { 17, new Dimensions(15840, 24480) },
            { 27, new Dimensions(6237, 12474) },
            { 28, new Dimensions(9185, 12984) },
            { 34, new Dimensions(9974, 14169) },
            { 66, new Dimensions(23814, 33676) },
            { 70, new Dimensions(5954, 8391) }
        };

    public static bool HasNoSize(int paperSize)
    {
        return !PaperSizes.sizes.ContainsKey(paperSize);
    }

    /// <summary>
    /// Converts with a factor of 1/1440, so key 1 unrotated gives 8.5 along and 11 across.
    /// </summary>
    public static double GetInchesAlong(int paperSize, bool rotated)
    {
        return PaperSizes.GetAlong(PaperSizes.sizes[paperSize], rotated, factor: 1D / 1440);
    }

    public static double GetInchesAcross(int paperSize, bool rotated)
    {
        return PaperSizes.GetAcross(PaperSizes.sizes[paperSize], rotated, factor: 1D / 1440);
    }

    /// <summary>
    /// This one scales by 0.05 rather than 1/1440, so key 1 gives 612 along and 792 across, the
    /// same scale FindNearestSize takes as input.
    /// </summary>
    public static void GetBothInches(int paperSize, bool rotated, out double along, out double across)
    {
        PaperSizes.GetBoth(PaperSizes.sizes[paperSize], rotated, factor: 5D / 100, out along, out across);
    }

    /// <summary>
    /// Takes sizes on the 0.05 scale (1/20 of the table unit) in either orientation and returns the
    /// closest key, with the larger of the two side differences on that same scale in difference.
    /// </summary>
    public static int FindNearestSize(double width, double height, out double difference)
    {
        // Sides are ordered short then long to match the table, so a landscape size finds the same
        // entry as its portrait form.
        if (width > height)
        {
            StringUtilities.Swap(ref width, ref height);
        }

        int paperSize;

        double widthDifference, heightDifference;

        // Dividing by 0.05 brings the input to table units; 612 x 792 becomes 12240 x 15840, which
        // matches key 1 exactly.
        double scaledWidth = width / 0.05;
        double scaledHeight = height / 0.05;

        difference = double.MaxValue;
        paperSize = -1;
        foreach (KeyValuePair<int, Dimensions> entry in PaperSizes.sizes)
        {
            widthDifference = Math.Abs(entry.Value.GetWidth() - scaledWidth);
            heightDifference = Math.Abs(entry.Value.GetHeight() - scaledHeight);

            // An entry replaces the current best only if both sides are within the best difference
            // so far; because the start is double.MaxValue, the first entry is always taken unless
            // an input is NaN, which leaves -1.
            if (widthDifference <= (difference) && heightDifference <= (difference))
            {
                difference = Math.Max(widthDifference, heightDifference);
                paperSize = entry.Key;
            }

            // An exact match cannot be beaten, so the scan ends early.
            if (difference == 0D)
            {
                break;
            }
        }

        // Converts the difference back to the caller's scale; a 20-unit table difference is
        // reported as 1.
        difference *= 0.05;

        return paperSize;
    }

    static void GetBoth(Dimensions dimensions, bool rotated, double factor, out double along, out double across)
    {
        along = GetAlong(dimensions, rotated, factor);
        across = GetAcross(dimensions, rotated, factor);
    }

    /// <summary>
    /// Along is the width unless rotated, across is the other side, so rotation swaps the two.
    /// </summary>
    static double GetAlong(Dimensions dimensions, bool rotated, double factor)
    {
        return (rotated ? dimensions.GetHeight() : dimensions.GetWidth()) * factor;
    }

    static double GetAcross(Dimensions dimensions, bool rotated, double factor)
    {
        return (rotated ? dimensions.GetWidth() : dimensions.GetHeight()) * factor;
    }
}
