internal static class BitmapRowMath
{
    /// <summary>
    /// These tables are indexed by pass 0–6. Passing any other pass makes the array lookups throw.
    /// </summary>
    public static readonly int[] pixelsPerByte = new int[] { 8, 8, 4, 4, 2, 2, 1 };
    public static readonly int[] firstBitShift = new int[] { 0, 4, 0, 2, 0, 1, 0 };
    public static readonly int[] secondBitShift = new int[] { 0, 0, 4, 0, 2, 0, 1 };
    public static readonly int[] pixelsPerGroup = new int[] { 8, 8, 8, 4, 4, 2, 2 };
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int GetBytesPerRow(int width, int pass)
    {
        // This is the pass row length with the pass's starting offset subtracted. For example,
        // width 10 in pass 1 gives (10 + 8 - 1 - 4) / 8 = 1.
        return (width + pixelsPerByte[pass] - 1 - firstBitShift[pass]) / pixelsPerByte[pass];
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int GetGroupsPerRow(int height, int pass)
    {
        // For example, height 10 in pass 2 gives (10 + 8 - 1 - 0) / 8 = 2.
        return (height + pixelsPerGroup[pass] - 1 - secondBitShift[pass]) / pixelsPerGroup[pass];
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int GetPackedRowBytes(int width, int pass)
    {
        // This is the per-pass row size as a closed formula. Only passes 0–6 are valid; any other
        // value throws.
        switch (pass)
        {
        case 0:
            return (width + 7) / 8;
        case 1:
            return (width + 3) / 8;
        case 2:
            return (width + 3) / 4;
        case 3:
            return (width + 1) / 4;
        case 4:
            return (width + 1) / 2;
        case 5:
            return width / 2;
        case 6:
            return width;
        default:
            throw new System.ArgumentException($"{ResourceStrings.ResolveString(1898405084)}{pass}");
        }
    }
}
