/// <summary>
/// Represents a pattern style.
/// </summary>
/// <see href="https://learn.microsoft.com/windows/win32/gdi/hatch-brush-styles"/>
internal enum HatchStyle
{
    /// <summary>
    /// Values are explicit, so members keep their numbers if reordered.
    /// </summary>
    HS_HORIZONTAL = 0,
    HS_VERTICAL = 1,
    HS_FDIAGONAL = 2,
    HS_BDIAGONAL = 3,
    HS_CROSS = 4,
    HS_DIAGCROSS = 5,
}
