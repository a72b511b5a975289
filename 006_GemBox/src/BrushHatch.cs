/// <summary>
/// Colour table usage of a device independent bitmap.
/// </summary>
internal enum BrushHatch
{
    /// <summary>
    /// Values match the Windows DIB_RGB_COLORS, DIB_PAL_COLORS and DIB_PAL_INDICES constants.
    /// </summary>
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
    DIB_PAL_INDICES = 2
}
