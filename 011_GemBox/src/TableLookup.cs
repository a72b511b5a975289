/*
 * Holds fixed ComponentVector tables and picks or builds a vector for a pattern request. Without a
 * custom pattern, GetVector looks up a built-in entry by index, choosing the plain or rounded set
 * by line cap. With a custom pattern it wraps the caller's values instead, applying lof only for
 * LineCap.Round.
 */
using System;
using System.Numerics;
internal static class TableLookup
{
    /// <summary>
    /// One shared instance fills slot 0 of BackwardTable and slots 0 and 1 of ForwardTable.
    /// </summary>
    private static readonly ComponentVector SolidPattern = new ComponentVector(new double[] { 0, 1 }, 0);
    /// <summary>
    /// Fifteen slots; those without values hold default(ComponentVector).
    /// </summary>
    public static readonly ComponentVector[] ForwardTable = new ComponentVector[]
    {
        SolidPattern, SolidPattern,
        default, new ComponentVector(new double[] { 1, 1 }, 0), new ComponentVector(new double[] { 5, 1 }, 0), new ComponentVector(new double[] { 3, 3 }, 0),
        new ComponentVector(new double[] { 10, 4, 4, 4 }, 0), new ComponentVector(new double[] { 10, 4, 4, 4, 4, 4 }, 0),
        default, default, default, default, default, default, default
    };
    /// <summary>
    /// Eight slots, with defaults at indexes 1, 2 and 7.
    /// </summary>
    public static readonly ComponentVector[] BackwardTable = new ComponentVector[]
    {
        SolidPattern, default, default,
        new ComponentVector(new double[] { 2, 2 }, 0), new ComponentVector(new double[] { 8, 4 }, 0), new ComponentVector(new double[] { 8, 2, 2, 2 }, 0),
        new ComponentVector(new double[] { 6, 2, 2, 2, 2, 2 }, 0), default
    };
    /// <summary>
    /// Eleven entries with slot 0 left default; RoundedPatterns holds lof applied to each entry at
    /// the same index.
    /// </summary>
    private static readonly ComponentVector[] SimplePatterns = new ComponentVector[]
    {
        default, new ComponentVector(new double[] { 1, 3 }, 0), new ComponentVector(new double[] { 4, 3 }, 0), new ComponentVector(new double[] { 4, 3, 1, 3 }, 0), new ComponentVector(new double[] { 8, 3 }, 0), new ComponentVector(new double[] { 8, 3, 1, 3 }, 0), new ComponentVector(new double[] { 8, 3, 1, 3, 1, 3 }, 0),
        new ComponentVector(new double[] { 1, 1 }, 0), new ComponentVector(new double[] { 3, 1 }, 0), new ComponentVector(new double[] { 3, 1, 1, 1 }, 0), new ComponentVector(new double[] { 3, 1, 1, 1, 1, 1 }, 0)
    };
    /// <summary>
    /// Static fields initialise in textual order, so SimplePatterns is already filled when this
    /// runs once at type initialisation.
    /// </summary>
    private static readonly ComponentVector[] RoundedPatterns = Array.ConvertAll(SimplePatterns, pattern => pattern.lof());
    public static ComponentVector GetVector(int index, double[] dashPattern, LineCap mode)
    {
        // Without a custom pattern the index selects a built-in entry, and an index outside 0 to
        // 10 throws IndexOutOfRangeException. default(LineCap) picks the plain set and any other
        // mode picks the rounded one.
        if (dashPattern == null)
            return (mode == default(LineCap) ? SimplePatterns : RoundedPatterns)[index];

        // With a custom pattern the index is ignored, and only LineCap.Round triggers lof.
        if (mode == LineCap.Round)
            return new ComponentVector(dashPattern, 0).lof();

        return new ComponentVector(dashPattern, 0);
    }
}
