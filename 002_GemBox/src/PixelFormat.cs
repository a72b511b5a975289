/// <summary>
/// Specifies the attributes of the pixel data for a <see cref="T:System.Drawing.Imaging.BitmapData"/>
/// object.
/// </summary>
internal enum PixelFormat {

	/// <summary>
	/// Specifies that format is undefined.
	/// </summary>
	Undefined,

	/// <summary>
	/// 1-bpp indexed color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format1bppIndexed"/>).
	/// </summary>
	Indexed1bpp = 196865,

	/// <summary>
	/// 4-bpp indexed color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format4bppIndexed"/>).
	/// </summary>
	Indexed4bpp = 197634,

	/// <summary>
	/// 8-bpp indexed color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format8bppIndexed"/>).
	/// </summary>
	Indexed8bpp = 198659,

	/// <summary>
	/// 16-bit grayscale.
	/// </summary>
	GrayScale16bpp = 1052676,

	/// <summary>
	/// 16-bpp RGB color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format16bppRgb555"/>).
	/// </summary>
	RGB55516bpp = 135173,

	/// <summary>
	/// 16-bpp RGB color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format16bppRgb565"/>).
	/// </summary>
	RGB56516bpp = 135174,

	/// <summary>
	/// 16-bpp ARGB color (the
	/// <see cref="F:System.Drawing.Imaging.PixelFormat.Format16bppArgb1555"/>).
	/// </summary>
	ARGB155516bpp = 397319,

	/// <summary>
	/// 24-bpp RGB color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format24bppRgb"/>).
	/// </summary>
	RGB24bpp = 137224,

	/// <summary>
	/// 32-bpp RGB color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format32bppRgb"/>).
	/// </summary>
	RGB32bpp = 139273,

	/// <summary>
	/// 32-bpp ARGB color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format32bppArgb"/>).
	/// </summary>
	ARGB32bpp = 2498570,

	/// <summary>
	/// 32-bpp pARGB color (the <see cref="F:System.Drawing.Imaging.PixelFormat.Format32bppPArgb"/>).
	/// </summary>
	PARGB32bpp = 925707,

	/// <summary>
	/// 48-bpp color (the
	/// <see cref="F:System.Drawing.Imaging.PixelFormat.Format48bppRgb"/>).
	/// </summary>
	RGB48bpp = 1060876,

	/// <summary>
	/// 64-bpp ARGB color (the
	/// <see cref="F:System.Drawing.Imaging.PixelFormat.Format64bppArgb"/>).
	/// </summary>
	ARGB64bpp = 3424269,

	/// <summary>
	/// 64-bpp pARGB color (the
	/// <see cref="F:System.Drawing.Imaging.PixelFormat.Format64bppPArgb"/>).
	/// </summary>
	PARGB64bpp = 1720334
}
