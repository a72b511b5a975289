/// <summary>
/// Specified TIFF tag numbers.
/// </summary>
internal enum ExifTag : ushort {

	/// <summary>
	/// Image width in pixels.
	/// </summary>
	ImageWidth = 256,

	/// <summary>
	/// Image height in pixels.
	/// </summary>
	ImageLength = 257,

	/// <summary>
	/// Number of bits per component.
	/// </summary>
	BitsPerSample = 258,

	/// <summary>
	/// Compression scheme used on the image data.
	/// </summary>
	Compression = 259,

	/// <summary>
	/// Color space of the image data.
	/// </summary>
	PhotometricInterpretation = 262,

	/// <summary>
	/// For each strip, the byte offset of that strip.
	/// </summary>
	StripOffsets = 273,

	/// <summary>
	/// Image orientation.
	/// </summary>
	Orientation = 274,

	/// <summary>
	/// Number of components per pixel.
	/// </summary>
	SamplesPerPixel = 277,

	/// <summary>
	/// Number of rows in each strip.
	/// </summary>
	RowsPerStrip = 278,

	/// <summary>
	/// For each strip, the number of bytes in the strip after compression.
	/// </summary>
	StripByteCounts = 279,

	/// <summary>
	/// Pixels per ResolutionUnit in the ImageWidth direction.
	/// </summary>
	XResolution = 282,

	/// <summary>
	/// Pixels per ResolutionUnit in the ImageLength direction.
	/// </summary>
	YResolution = 283,

	/// <summary>
	/// How the components of each pixel are stored.
	/// </summary>
	PlanarConfiguration = 284,

	/// <summary>
	/// Options. Used for the <see cref="CompressionType2.CcittGroup3Fax"/> compression.
	/// </summary>
	T4Options = 292,

	/// <summary>
	/// Options. Used for the <see cref="CompressionType2.CcittGroup4Fax"/> compression.
	/// </summary>
	T6Options = 293,

	/// <summary>
	/// Unit of measurement for XResolution and YResolution.
	/// </summary>
	ResolutionUnit = 296,

	/// <summary>
	/// Page number of the page that the image is from.
	/// </summary>
	PageNumber = 297,

	/// <summary>
	/// Name and release number of the software package that created the image.
	/// </summary>
	Software = 305,

	/// <summary>
	/// Used in the G3 2D compression scheme, the 'bad fax lines' field specifies the numbers
	/// of compressed lines with 2D-coding errors (it has no meaning in 1D coding).
	/// </summary>
	BadFaxLines = 326
}
