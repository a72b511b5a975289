/// <summary>
/// Represents the number of bits per pixel.
/// </summary>
internal enum PixelFormat2 : byte {

	/// <summary>
	/// Pixel size is 8 bits.
	/// </summary>
	Pixel8 = 8,

	/// <summary>
	/// Pixel size is 16 bits.
	/// </summary>
	Pixel16 = 16,

	/// <summary>
	/// Pixel size is 24 bits.
	/// </summary>
	Pixel24 = 24,

	/// <summary>
	/// Pixel size is 32 bits.
	/// </summary>
	Pixel32 = 32
}
