/*
 * Image compression choices; Default at 0 is a separate value from None at 1.
 */
#nullable disable

enum ImageCompression : int
{
	Default = 0,
	None = 1,
	Ccitt3 = 2,
	Ccitt4 = 3,
	Lzw = 4,
	Rle = 5,
	Zip = 6,
}
