/// <summary>
/// Five ushort kinds numbered 0 to 4, including CIE, IEC and sRGB entries.
/// </summary>
internal enum ComponentKind : ushort {
	Type1 = 0,
	Cie122_1996 = 1,
	Iec61966_3 = 2,
	SRgb = 3,
	Type5 = 4,
}
