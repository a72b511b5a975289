/// <summary>
/// PNG color type codes 0, 2, 3, 4 and 6, stored as a single byte.
/// </summary>
internal enum PngColorType2 : byte
{
	Greyscale,
	Truecolor = 2,
	Indexed,
	GreyscaleWithAlpha,
	TruecolorWithAlpha = 6
}
