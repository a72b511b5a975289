/*
 * Path point codes; PT_MOVETO's 6 contains both the 2 and 4 bits, so a bit test for either also
 * matches a move.
 */
#nullable disable

enum PathPointType : byte
{
	PT_CLOSEFIGURE = 1,
	PT_LINETO = 2,
	PT_BEZIERTO = 4,
	PT_MOVETO = 6,
}
