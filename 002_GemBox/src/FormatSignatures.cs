/*
 * Static lookup tables: short byte signatures plus several fixed numeric tables used as constants.
 * Every field is static readonly, which fixes the array references but not their contents, so a
 * caller that writes into an element changes it for all users.
 */
using System.Collections.Generic;

internal static class FormatSignatures
{
    /// <summary>
    /// Each name list holds a single string, resolved from ResourceStrings once when the class is
    /// first used.
    /// </summary>
    public static readonly IEnumerable<string> TextNamesA = new string[] { ResourceStrings.ResolveString(1898399296) };
    public static readonly IEnumerable<string> TextNamesB = new string[] { ResourceStrings.ResolveString(1898399355) };
    public static readonly byte[] Magic = new byte[] { 157, 1, 42 };
    public static readonly byte[] VP8Tag = new byte[] { 86, 80, 56, 32 };
    public static readonly byte[] VP8LTag = new byte[] { 86, 80, 56, 76 };
    public static readonly byte[] VP8XTag = new byte[] { 86, 80, 56, 88 };
    public static readonly byte[] RiffTag = new byte[] { 82, 73, 70, 70 };
    public static readonly byte[] WebpTag = new byte[] { 87, 69, 66, 80 };
    public static readonly int[] Table2 = new int[] { 2, 3, 7 };
    public static readonly int[] Table3 = new int[] { 3, 3, 11 };
    public static readonly int[] Dimensions = new int[] { 280, 256, 256, 256, 40 };
    public static readonly short[] Weights = new short[] { 302, 984, 439, 642 };
    public static readonly short[] Weights2 = new short[] { 663, 919, 872, 919 };
    public static readonly byte[] Modes = new byte[] { 0, 2, 8 };
    public static readonly int[] Indices = new int[] { 0, 1, 2, 3, 6, 4, 5, 6, 6, 6, 6, 6, 6, 6, 6, 7, 0 };
    /// <summary>
    /// Sixteen offsets in four groups of four; each group steps by 4, and the groups start 128
    /// apart (0, 128, 256, 384).
    /// </summary>
    public static readonly short[] Offsets = new short[] { 0, 4, 8, 12, 128, 132, 136, 140, 256, 260, 264, 268, 384, 388, 392, 396 };
    public static readonly byte[] Coefficients1 = new byte[] { 173, 148, 140 };
    public static readonly byte[] Coefficients2 = new byte[] { 176, 155, 140, 135 };
    public static readonly byte[] Coefficients3 = new byte[] { 180, 157, 141, 134, 130 };
    public static readonly byte[] Coefficients4 = new byte[] { 254, 254, 243, 230, 196, 177, 153, 140, 133, 130, 129 };
    /// <summary>
    /// Contains each value from 0 to 15 exactly once, so it reorders a 16-element block without
    /// losing or repeating a position.
    /// </summary>
    public static readonly byte[] Permutation = new byte[] { 0, 1, 4, 8, 5, 2, 3, 6, 9, 12, 13, 10, 7, 11, 14, 15 };
    public static readonly sbyte[] Signed = new sbyte[] { 0, 1, -1, 2, -2, 3, 4, 6, -3, 5, -4, -5, -6, 7, -7, 8, -8, -9 };
}
