/// <summary>
/// Color primaries identifiers stored as unsigned 16-bit values, where zero means Unknown.
/// </summary>
internal enum ColorPrimaries : ushort
{
	Unknown = 0,
	ItuRBt709_2 = 1,
	SmpteRp145 = 2,
	EbuTech3213E = 3,
	P22 = 4,
}
