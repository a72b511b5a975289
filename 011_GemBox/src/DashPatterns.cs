/*
 * Holds five shared dash patterns, each a CellValue made from a number array and 0, and maps each
 * to a name taken from StringTable. GetDashName looks a pattern up by dictionary key, so it
 * matches only when CellValue's equality treats it as equal to one of these five, and returns null
 * otherwise.
 */
using System.Collections.Generic;

internal static class DashPatterns
{
    public static readonly CellValue NoDash = new(System.Array.Empty<double>(), 0d);

    public static readonly CellValue Dash84 = new(new double[] { 8, 4 }, 0d);

    public static readonly CellValue Dash8222 = new(new double[] { 8, 2, 2, 2 }, 0d);

    public static readonly CellValue Dash662222 = new(new double[] { 6, 2, 2, 2, 2, 2 }, 0d);

    public static readonly CellValue Dash2 = new(new double[] { 2 }, 0d);

    private static readonly Dictionary<CellValue, string> dashNames = new Dictionary<CellValue, string>
    {
        { NoDash, StringTable.bvwc(-1060795249) },
        { Dash84, StringTable.bvwc(-1061106012) },
        { Dash8222, StringTable.bvwc(-1061105985) },
        { Dash662222, StringTable.bvwc(-1061106035) },
        { Dash2, StringTable.bvwc(-1061106018) }
    };

    internal static string? GetDashName(CellValue pattern)
    {
        return dashNames.TryGetValue(pattern, out var name) ? name : null;
    }
}
