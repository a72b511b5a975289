/// <summary>
/// Specifies how an image is fitted.
/// </summary>
internal enum ImageFitMode : int
{
	/// <summary>
	/// Crop is zero, so it is the default for an unset mode.
	/// </summary>
	Crop = 0,
	Pad = 1,
	BoxPad = 2,
	Max = 3,
	Min = 4,
	Stretch = 5,
	Manual = 6,
}
