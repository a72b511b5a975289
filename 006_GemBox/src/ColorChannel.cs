/// <summary>
/// Ordinals run R 0, G 1, B 2, A 3, so reordering changes each channel's number.
/// </summary>
internal enum ColorChannel
{
	/// <summary>
	/// Specifies the red channel of the color.
	/// </summary>
	R,
	/// <summary>
	/// Specifies the green channel of the color.
	/// </summary>
	G,
	/// <summary>
	/// Specifies the blue channel of the color.
	/// </summary>
	B,
	/// <summary>
	/// Specifies the alpha channel of the color.
	/// </summary>
	A
}
