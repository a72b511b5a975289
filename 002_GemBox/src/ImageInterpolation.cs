/// <summary>
/// Specifies the type of bitmap interpolation used to resample the bitmap each time
/// it is moved or sized.
/// </summary>
internal enum ImageInterpolation {

	/// <summary>
	/// Resampling strategy has not been specified.
	/// </summary>
	Unknown,

	/// <summary>
	/// Specifies the bicubic interpolation. Take into account that high quality interpolation
	/// modes like this one are a lot slower than a low quality interpolation like the
	/// <see cref="Bilinear"/>.
	/// </summary>
	Bicubic,

	/// <summary>
	/// Specifies the bilinear interpolation. Typically used with scaled content for good
	/// quality image rendering.
	/// </summary>
	Bilinear
}
