/*
 * Static tables of DashPattern values, each built from an array of lengths with phase 0, together
 * with GetTable, which returns either a pattern built from caller-supplied lengths or a stock
 * entry chosen by index.
 */
using System;

internal static class PolynomialTables
{
    /// <summary>
    /// This one shared instance fills both leading slots of PrimaryBasis and the first slot of
    /// SecondaryBasis.
    /// </summary>
    static readonly DashPattern blackRectangleGlyphPath = new DashPattern(new[] { 0d, 1d }, 0d);

    /// <summary>
    /// PrimaryBasis has 15 entries and SecondaryBasis has 8, and slots without a pattern hold
    /// default.
    /// </summary>
    public static readonly DashPattern[] PrimaryBasis =
    {
        blackRectangleGlyphPath,
        blackRectangleGlyphPath,
        default,
        new DashPattern(new[] { 1d, 1d }, 0d),
        new DashPattern(new[] { 5d, 1d }, 0d),
        new DashPattern(new[] { 3d, 3d }, 0d),
        new DashPattern(new[] { 10d, 4d, 4d, 4d }, 0d),
        new DashPattern(new[] { 10d, 4d, 4d, 4d, 4d, 4d }, 0d),
        default,
        default,
        default,
        default,
        default,
        default,
        default
    };

    public static readonly DashPattern[] SecondaryBasis =
    {
        blackRectangleGlyphPath,
        default,
        default,
        new DashPattern(new[] { 2d, 2d }, 0d),
        new DashPattern(new[] { 8d, 4d }, 0d),
        new DashPattern(new[] { 8d, 2d, 2d, 2d }, 0d),
        new DashPattern(new[] { 6d, 2d, 2d, 2d, 2d, 2d }, 0d),
        default
    };

    static readonly DashPattern[] DashArrays1 =
    {
        default,
        new DashPattern(new[] { 1d, 3d }, 0d),
        new DashPattern(new[] { 4d, 3d }, 0d),
        new DashPattern(new[] { 4d, 3d, 1d, 3d }, 0d),
        new DashPattern(new[] { 8d, 3d }, 0d),
        new DashPattern(new[] { 8d, 3d, 1d, 3d }, 0d),
        new DashPattern(new[] { 8d, 3d, 1d, 3d, 1d, 3d }, 0d),
        new DashPattern(new[] { 1d, 1d }, 0d),
        new DashPattern(new[] { 3d, 1d }, 0d),
        new DashPattern(new[] { 3d, 1d, 1d, 1d }, 0d),
        new DashPattern(new[] { 3d, 1d, 1d, 1d, 1d, 1d }, 0d)
    };

    /// <summary>
    /// Computed once, during type initialisation: each DashArrays1 entry, including the default at
    /// index 0, is passed through axkn and keeps its index.
    /// </summary>
    static readonly DashPattern[] DashArrays2 = Array.ConvertAll(DashArrays1, path => path.axkn());

    /// <summary>
    /// When adjustments are given, axkn is applied only for StrokeCap.Round. When they are not, any
    /// cap other than default selects DashArrays2, and figureIndex must lie in 0..10 or the array
    /// access throws.
    /// </summary>
    public static DashPattern GetTable(int figureIndex, double[] adjustments, StrokeCap adjustment) =>
        adjustments is { }
            ? adjustment == StrokeCap.Round
                ? new DashPattern(adjustments, 0).axkn()
                : new DashPattern(adjustments, 0)
            : (adjustment == default ? DashArrays1 : DashArrays2)[figureIndex];
}
