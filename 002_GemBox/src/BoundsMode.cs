/// <summary>
/// Specifies how an imported watermark image is to be managed when the imported title
/// fills the print area.
/// </summary>
internal enum BoundsMode {

	/// <summary>
	/// The watermark image is expanded to fit the area completely, possibly changing
	/// its native aspect ratio.
	/// </summary>
	Stretched,

	/// <summary>
	/// The watermark image is tiled by repeatedly printing the image in the area until
	/// the area is filled.
	/// </summary>
	Tiled,

	/// <summary>
	/// The watermark image is stretched horizontally and tiled vertically to fit in
	/// the watermark bounds.
	/// </summary>
	Stacked,

	/// <summary>
	/// The watermark image is scaled uniformly (native aspect ratio is maintained) so
	/// that it fits exactly in the area.
	/// </summary>
	Bounded
}
