/*
 * Builds fixed dash-pattern tables once in the static constructor and picks from them.
 * CreatePattern either returns a shared preset by index from the square or round table, or builds
 * a new DashStyle from a caller's pattern, applying anap in round mode. The round table is derived
 * from the square table entry by entry, so both use the same indexing, while DashPatterns and
 * DotPatterns are public for direct indexing.
 */
using System;
using System.Runtime.CompilerServices;

internal static class DashPresets
{
    public static readonly DashStyle[] DashPatterns;
    public static readonly DashStyle[] DotPatterns;
    /// <summary>
    /// Shared instance placed at slot 0 of both public tables, so every use receives the same
    /// object.
    /// </summary>
    private static readonly DashStyle DottedStyle;
    private static readonly DashStyle[] SquarePatterns;
    private static readonly DashStyle[] RoundPatterns;

    static DashPresets()
    {
        // Must be assigned before the array initialisers below, which read this field; otherwise
        // their first slots would hold null.
        DashPresets.DottedStyle = new DashStyle(new double[2]
        {
            0.0,
            1.0
        }, 0.0);
        // Entries with arrays pass a length sequence and offset 0.0; slot 2 and slots 8 to 14 use
        // the parameterless constructor.
        DashPresets.DashPatterns = new DashStyle[15]
        {
            DashPresets.DottedStyle,
            DashPresets.DottedStyle,
            new DashStyle(),
            new DashStyle(new double[2]
            {
                1.0,
                1.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                5.0,
                1.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                3.0,
                3.0
            }, 0.0),
            new DashStyle(new double[4]
            {
                10.0,
                4.0,
                4.0,
                4.0
            }, 0.0),
            new DashStyle(new double[6]
            {
                10.0,
                4.0,
                4.0,
                4.0,
                4.0,
                4.0
            }, 0.0),
            new DashStyle(),
            new DashStyle(),
            new DashStyle(),
            new DashStyle(),
            new DashStyle(),
            new DashStyle(),
            new DashStyle()
        };
        // Slot 0 reuses the shared dotted style; slots 1, 2 and 7 use the parameterless
        // constructor.
        DashPresets.DotPatterns = new DashStyle[8]
        {
            DashPresets.DottedStyle,
            new DashStyle(),
            new DashStyle(),
            new DashStyle(new double[2]
            {
                2.0,
                2.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                8.0,
                4.0
            }, 0.0),
            new DashStyle(new double[4]
            {
                8.0,
                2.0,
                2.0,
                2.0
            }, 0.0),
            new DashStyle(new double[6]
            {
                6.0,
                2.0,
                2.0,
                2.0,
                2.0,
                2.0
            }, 0.0),
            new DashStyle()
        };
        // Holds indexes 0 to 10; CreatePattern reads this table by index, so an index outside that
        // range throws IndexOutOfRangeException.
        DashPresets.SquarePatterns = new DashStyle[11]
        {
            new DashStyle(),
            new DashStyle(new double[2]
            {
                1.0,
                3.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                4.0,
                3.0
            }, 0.0),
            new DashStyle(new double[4]
            {
                4.0,
                3.0,
                1.0,
                3.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                8.0,
                3.0
            }, 0.0),
            new DashStyle(new double[4]
            {
                8.0,
                3.0,
                1.0,
                3.0
            }, 0.0),
            new DashStyle(new double[6]
            {
                8.0,
                3.0,
                1.0,
                3.0,
                1.0,
                3.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                1.0,
                1.0
            }, 0.0),
            new DashStyle(new double[2]
            {
                3.0,
                1.0
            }, 0.0),
            new DashStyle(new double[4]
            {
                3.0,
                1.0,
                1.0,
                1.0
            }, 0.0),
            new DashStyle(new double[6]
            {
                3.0,
                1.0,
                1.0,
                1.0,
                1.0,
                1.0
            }, 0.0)
        };
        // Runs after SquarePatterns is filled, since ConvertAll on a null array throws;
        // RoundPatterns[i] is anap applied to SquarePatterns[i].
        DashPresets.RoundPatterns = Array.ConvertAll(DashPresets.SquarePatterns, (Converter<DashStyle, DashStyle>) (style => style.anap()));
    }

    public static DashStyle CreatePattern(int index, double[] pattern, RoundMode mode)
    {
        // Example: CreatePattern(3, null, 0) returns the shared SquarePatterns[3] with lengths {4,
        // 3, 1, 3}; the same index with any other mode returns RoundPatterns[3]. Callers receive
        // the shared object, not a copy.
        if (pattern == null)
            return (mode == 0 ? DashPresets.SquarePatterns : DashPresets.RoundPatterns)[index];
        // Here only RoundMode.Round triggers anap, whereas the preset branch picks the round table
        // for any mode other than 0; each call builds a new DashStyle.
        return mode == RoundMode.Round ? new DashStyle(pattern, 0.0).anap() : new DashStyle(pattern, 0.0);
    }
}
