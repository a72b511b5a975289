/// <summary>
/// Specifies the color rendering intent.
/// </summary>
internal enum ColorRenderingIntent
{
	/// <summary>
	/// Zero is kept for an unrecognised intent, and the real intents use 1 to 4.
	/// </summary>
	[Hash(null, false)]
	Unknown = 0,

	AbsoluteColorimetric = 1,

	RelativeColorimetric = 2,

	Saturation = 3,

	Perceptual = 4,
}
