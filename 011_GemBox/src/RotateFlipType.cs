/// <summary>
/// Specifies the flip types.
/// </summary>
internal enum RotateFlipType : int
{
	/// <summary>
	/// Do not flip.
	/// </summary>
	RotateNoneFlipNone = 0,

	/// <summary>
	/// Flip along x-axes.
	/// </summary>
	RotateNoneFlipX = 1,

	/// <summary>
	/// Flip along x, y-axes.
	/// </summary>
	RotateNoneFlipXY = 2,

	/// <summary>
	/// Flip along 180 degree rotation.
	/// </summary>
	Rotate180FlipNone = 2,

	/// <summary>
	/// Flip along y-axes.
	/// </summary>
	RotateNoneFlipY = 3,

	/// <summary>
	/// Flip along 90 degree rotation and then along x-axis.
	/// </summary>
	Rotate90FlipX = 4,

	/// <summary>
	/// Flip along 90 degree rotation.
	/// </summary>
	Rotate90FlipNone = 5,

	/// <summary>
	/// Flip along 90 degree rotation and then along y-axis.
	/// </summary>
	Rotate90FlipY = 6,

	/// <summary>
	/// Flip along 90 degree rotation and then along x, y-axes.
	/// </summary>
	Rotate90FlipXY = 7,

	/// <summary>
	/// Flip along 270 degree rotation.
	/// </summary>
	Rotate270FlipNone = 7
}
