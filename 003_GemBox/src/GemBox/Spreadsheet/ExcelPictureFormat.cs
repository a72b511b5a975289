namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies Excel picture file format.
	/// </summary>
	public enum ExcelPictureFormat
	{
		/// <summary>
		/// JPEG
		/// </summary>
		Jpeg,

		/// <summary>
		/// Portable Network Graphics (PNG)
		/// </summary>
		Png,

		/// <summary>
		/// TIFF
		/// </summary>
		Tiff,

		/// <summary>
		/// Graphics Interchange Format (GIF)
		/// </summary>
		Gif,

		/// <summary>
		/// Windows Enhanced Metafile
		/// </summary>
		Emf,

		/// <summary>
		/// Windows Metafile
		/// </summary>
		Wmf,

		/// <summary>
		/// Windows bitmap (BMP)
		/// </summary>
		Bmp,

		/// <summary>
		/// Exchangeable Image File (Exif)
		/// </summary>
		Exif,

		/// <summary>
		/// Windows Icon
		/// </summary>
		Ico,

		/// <summary>
		/// Scalable Vector Graphics (SVG)
		/// </summary>
		Svg,
	}
}
