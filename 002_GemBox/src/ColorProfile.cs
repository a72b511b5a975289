/// <summary>
/// Twelve compositing modes for combining source and destination, with SrcOver as 0, the default
/// value.
/// </summary>
internal enum ColorProfile : int {
	SrcOver = 0,
	Src = 1,
	SrcAtop = 2,
	SrcIn = 3,
	SrcOut = 4,
	Dest = 5,
	DestAtop = 6,
	DestOver = 7,
	DestIn = 8,
	DestOut = 9,
	Clear = 10,
	Xor = 11,
}
