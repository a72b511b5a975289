/// <summary>
/// Color-usage codes for device-independent bitmaps, numbered 0 to 2 as in GDI.
/// </summary>
internal enum ColorUsage
{
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
    DIB_PAL_INDICES = 2
}
