/// <summary>
/// Specifies how to extend the start and end geometries of the gradient drawn by a
/// linear gradient brush.
/// </summary>
internal enum SpreadMethod {

	/// <summary>
	/// Do not extend the start and end geometries with the ending configuration.
	/// </summary>
	None,

	/// <summary>
	/// Repeat the pattern of the gradient starting from the starting outside the starting
	/// geometry of the gradient, and progressing toward the ending each odd repetition
	/// of the gradient; progress from the ending toward the start in the even repetitions.
	/// </summary>
	Repeat,

	/// <summary>
	/// If the gradient drawn by the linear gradient brush is partially or not transparent,
	/// reflect the pattern of the gradient drawn by the linear gradient brush; otherwise,
	/// use the ending color of the gradient of the linear gradient brush. Please note
	/// that the pattern of the gradient is not actually reflected, just the gradient
	/// containing transparency.
	/// </summary>
	Reflect,

	/// <summary>
	/// Use the ending color to fill the geometry that will be filled by the linear gradient
	/// brush.
	/// </summary>
	DontFill
}
