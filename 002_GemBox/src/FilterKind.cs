/// <summary>
/// Specifies color table create option for decoding 16-bit PNG
/// </summary>
internal enum FilterKind {

	/// <summary>
	/// One color table is shared by all images on all pages. The first 16bpp PNG decoded
	/// will create the color table.
	/// </summary>
	Global,

	/// <summary>
	/// One color table is created for each image by using the
	/// GetAdaptiveTileInterpolationColorTable method.
	/// </summary>
	AdaptiveTileInterpolation,

	/// <summary>
	/// One color table is created for each image created by using the
	/// GetAdaptiveSlidingWindowColorTable method.
	/// </summary>
	AdaptiveSlidingWindow
}
