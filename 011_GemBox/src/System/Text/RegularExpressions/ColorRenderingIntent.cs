/// <summary>
/// The members are declared out of numeric order. Each value is a distinct bit, and
/// ABS_COLORIMETRIC is the highest at 8.
/// </summary>
internal enum ColorRenderingIntent : int
{
    LCS_GM_ABS_COLORIMETRIC = 0x00000008,
    LCS_GM_BUSINESS = 0x00000001,
    LCS_GM_GRAPHICS = 0x00000002,
    LCS_GM_IMAGES = 0x00000004,
}
