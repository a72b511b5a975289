/*
 * Chooses classic TIFF at 0, the default, or BigTIFF at 1.
 */
#nullable disable

enum TiffVariant : int
{
	Default = 0,
	BigTIFF = 1,
}
