/// <summary>
/// Specifies the file format of the image.
/// </summary>
internal enum ImageFormat3 {

	/// <summary>
	/// Unknown.
	/// </summary>
	Unknown,

	/// <summary>
	/// Bmp.
	/// </summary>
	Bmp,

	/// <summary>
	/// Gif.
	/// </summary>
	Gif,

	/// <summary>
	/// Icon.
	/// </summary>
	Icon,

	/// <summary>
	/// Jpeg.
	/// </summary>
	Jpeg,

	/// <summary>
	/// Png.
	/// </summary>
	Png,

	/// <summary>
	/// Tiff.
	/// </summary>
	Tiff,

	/// <summary>
	/// Wmp.
	/// </summary>
	Wmp,

	/// <summary>
	/// Jpeg2000.
	/// </summary>
	Jpeg2000,

	/// <summary>
	/// Wmf.
	/// </summary>
	Wmf,

	/// <summary>
	/// Emf.
	/// </summary>
	Emf,

	/// <summary>
	/// Svg.
	/// </summary>
	Svg
}
