namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the format type of the image.
	/// </summary>
	public enum ImageSaveFormat
	{
		/// <summary>
		/// Windows bitmap (BMP)
		/// </summary>
		Bmp,

		/// <summary>
		/// Graphics Interchange Format (GIF)
		/// </summary>
		Gif,

		/// <summary>
		/// JPEG File Interchange Format (JPEG)
		/// </summary>
		Jpeg,

		/// <summary>
		/// Portable Network Graphics (PNG)
		/// </summary>
		Png,

		/// <summary>
		/// Tag Image File Format (TIFF)
		/// </summary>
		Tiff,

		/// <summary>
		/// Windows Media Photo format (WMP).
		/// </summary>
		Wmp,

		/// <summary>
		/// Scalable Vector Graphics (SVG)
		/// </summary>
		Svg,

		/// <summary>
		/// Enhanced metafile.
		/// </summary>
		Emf
	}
}
