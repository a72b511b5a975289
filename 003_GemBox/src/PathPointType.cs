/// <summary>
/// Byte point tags; PT_MOVETO is 6, which equals PT_LINETO | PT_BEZIERTO, so test it by equality
/// rather than by bit mask.
/// </summary>
internal enum PathPointType : byte
{
    PT_CLOSEFIGURE = 1,
    PT_LINETO = 2,
    PT_BEZIERTO = 4,
    PT_MOVETO = 6,
}
