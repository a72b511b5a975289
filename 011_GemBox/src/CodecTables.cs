internal static class CodecTables
{
    public static readonly System.Collections.Generic.IEnumerable<string> PrimaryTags = new string[] { StringTable.bvwc(-1060748895) };
    public static readonly System.Collections.Generic.IEnumerable<string> SecondaryTags = new string[] { StringTable.bvwc(-1060748876) };
    public static readonly byte[] Vp8StartCode = new byte[] { 157, 1, 42 };
    public static readonly byte[] Vp8ChunkTag = new byte[] { 86, 80, 56, 32 };
    public static readonly byte[] Vp8LChunkTag = new byte[] { 86, 80, 56, 76 };
    public static readonly byte[] Vp8XChunkTag = new byte[] { 86, 80, 56, 88 };
    public static readonly byte[] RiffHeader = new byte[] { 82, 73, 70, 70 };
    public static readonly byte[] WebpMagic = new byte[] { 87, 69, 66, 80 };
    public static readonly int[] FirstTableSizes = new int[] { 2, 3, 7 };
    public static readonly int[] SecondTableSizes = new int[] { 3, 3, 11 };
    public static readonly int[] ZeroRunLengths = new int[] { 280, 256, 256, 256, 40 };
    public static readonly short[] FirstOffsets = new short[] { 302, 984, 439, 642 };
    public static readonly short[] SecondOffsets = new short[] { 663, 919, 872, 919 };
    public static readonly byte[] ModeCodes = new byte[] { 0, 2, 8 };
    /// <summary>
    /// 17 entries. The last maps back to band 0.
    /// </summary>
    public static readonly int[] BandIndices = new int[] { 0, 1, 2, 3, 6, 4, 5, 6, 6, 6, 6, 6, 6, 6, 6, 7, 0 };
    /// <summary>
    /// Offsets step by 4 within a group of four and jump by 128 between groups, giving 16 entries.
    /// </summary>
    public static readonly short[] ScanOffsets = new short[] { 0, 4, 8, 12, 128, 132, 136, 140, 256, 260, 264, 268, 384, 388, 392, 396 };
    public static readonly byte[] PaletteCodesA = new byte[] { 173, 148, 140 };
    public static readonly byte[] PaletteCodesB = new byte[] { 176, 155, 140, 135 };
    public static readonly byte[] PaletteCodesC = new byte[] { 180, 157, 141, 134, 130 };
    public static readonly byte[] PaletteCodesD = new byte[] { 254, 254, 243, 230, 196, 177, 153, 140, 133, 130, 129 };
    public static readonly byte[] ZigZagOrder = new byte[] { 0, 1, 4, 8, 5, 2, 3, 6, 9, 12, 13, 10, 7, 11, 14, 15 };
    public static readonly sbyte[] SignedDeltas = new sbyte[] { 0, 1, -1, 2, -2, 3, 4, 6, -3, 5, -4, -5, -6, 7, -7, 8, -8, -9 };
}
