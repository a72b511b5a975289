/*
 * TIFF tag numbers stored as ushort, the size of a tag field in a TIFF directory entry; the values
 * are sparse, running from 256 to 326.
 */
#nullable disable

enum TiffTag : ushort
{
	ImageWidth = 256,
	ImageLength = 257,
	BitsPerSample = 258,
	Compression = 259,
	PhotometricInterpretation = 262,
	StripOffsets = 273,
	Orientation = 274,
	SamplesPerPixel = 277,
	RowsPerStrip = 278,
	StripByteCounts = 279,
	XResolution = 282,
	YResolution = 283,
	PlanarConfiguration = 284,
	T4Options = 292,
	T6Options = 293,
	ResolutionUnit = 296,
	PageNumber = 297,
	Software = 305,
	BadFaxLines = 326,
}
