/*
 * Names four sets of color primaries as ushort codes, with Unknown at 0.
 */
#nullable disable

enum ColorPrimaries : ushort
{
	Unknown = 0,
	ItuRBt709_2 = 1,
	SmpteRp145 = 2,
	EbuTech3213E = 3,
	P22 = 4,
}
