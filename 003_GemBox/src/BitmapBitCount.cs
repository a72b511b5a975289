/// <summary>
/// Bitmap bits per pixel, where each member's value is the bit count itself, e.g. BI_BITCOUNT_5 is
/// 24.
/// </summary>
internal enum BitmapBitCount
{
    BI_BITCOUNT_0 = 0,
    BI_BITCOUNT_1 = 1,
    BI_BITCOUNT_2 = 4,
    BI_BITCOUNT_3 = 8,
    BI_BITCOUNT_4 = 16,
    BI_BITCOUNT_5 = 24,
    BI_BITCOUNT_6 = 32
}
