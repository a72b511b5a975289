/// <summary>
/// Specifies drawing modes that can affect the drawing or filling of images.
/// </summary>
internal enum StretchBltMode {

	/// <summary>
	/// Performs a Boolean AND operation using the color values for the eliminated and
	/// existing pixels. If the bitmap is monochrome, this mode preserves black pixels at
	/// the expense of white pixels. Compare to <see cref="WHITEONBLACK"/>.
	/// </summary>
	BLACKONWHITE = 1,

	/// <summary>
	/// Performs a Boolean OR operation using the color values for the eliminated and
	/// existing pixels. If the bitmap is monochrome, this mode preserves white pixels at
	/// the expense of black pixels. Compare to <see cref="BLACKONWHITE"/>.
	/// </summary>
	WHITEONBLACK,

	/// <summary>
	/// Unlike <see cref="BLACKONWHITE"/> and
	/// <see cref="WHITEONBLACK"/>, <see cref="COLORONCOLOR"/> deletes the eliminated
	/// pixels without trying to preserve their information.
	/// </summary>
	COLORONCOLOR,

	/// <summary>
	/// Maps pixels from the source rectangle into blocks of pixels in the destination
	/// rectangle. The average color over the destination block of pixels approximates
	/// the color of the source pixels.
	/// </summary>
	HALFTONE
}
