/// <summary>
/// Path point type bytes; PT_MOVETO at 6 holds both the PT_LINETO and the PT_BEZIERTO bits.
/// </summary>
internal enum PathPointType : byte
{
	PT_CLOSEFIGURE = 1,
	PT_LINETO = 2,
	PT_BEZIERTO = 4,
	PT_MOVETO = 6,
}
