/*
 * Three byte-sized image color modes: black-and-white 0, grayscale 1, RGB 2.
 */
#nullable disable

enum ImageColorMode : byte
{
	BlackAndWhite = 0,
	Grayscale = 1,
	Rgb = 2,
}
