/// <summary>
/// Video color primaries stored as ushort codes, with Unknown at 0 followed by four named
/// standards.
/// </summary>
internal enum VideoColorPrimaries : ushort {
	Unknown = 0,
	ItuRBt709_2 = 1,
	SmpteRp145 = 2,
	EbuTech3213E = 3,
	P22 = 4,
}
