#pragma warning disable 1591

internal static class PaperSizes2
{
    /// <summary> Respective paper sizes. </summary>
    public static int[,] sizeTable = {
        { 216, 279, 1 }, // Letter
        { 297, 420, 8 }, // A3
        { 210, 297, 9 }, // A4
        { 148, 210, 11 } // A5
    };
}

#pragma warning restore 1591
