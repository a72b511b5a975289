/// <summary>
/// Describes the operations a path can be drawn with.
/// </summary>
internal enum PathPaintMode : int
{
	/// <summary>
	/// Bits combine, so Fill | Stroke is 3 and adding Clip gives 7. None has no bit set.
	/// </summary>
	None = 0b_0000,

	/// <summary>
	/// A path is filled, when this operation is used.
	/// </summary>
	Fill = 0b_0001,

	/// <summary>
	/// A path is stroked (outlined), when this operation is used.
	/// </summary>
	Stroke = 0b_0010,

	/// <summary>
	/// A path is clipped, when this operation is used.
	/// </summary>
	Clip = 0b_0100,
}
