/// <summary>
/// Fixed palette slots: 0 is black, 1 is transparent, and palette colors start at 2.
/// </summary>
internal enum ColorIndex
{
    Black = 0,
    Transparent = 1,
    FirstColorOfPalette = 2
}
