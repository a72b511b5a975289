/// <summary>
/// Specifies the image type.
/// </summary>
internal enum ImageFileFormat
{
	/// <summary>
	/// JPEG.
	/// </summary>
	Jpeg,

	/// <summary>
	/// PNG.
	/// </summary>
	Png,
	
	/// <summary>
	/// TIFF.
	/// </summary>
	Tiff,

	/// <summary>
	/// GIF.
	/// </summary>
	Gif,

	/// <summary>
	/// Windows enhanced metafile.
	/// </summary>
	Emf,

	/// <summary>
	/// Windows metafile.
	/// </summary>
	Wmf,
	
	/// <summary>
	/// Windows bitmap.
	/// </summary>
	Bmp,

	/// <summary>
	/// Exif.
	/// </summary>
	Exif,

	/// <summary>
	/// An image format file that contains Windows icon resource.
	/// </summary>
	Ico,

    /// <summary>
    /// Scalable Vector Graphics.
    /// </summary>
    Svg,
}
