/// <summary>
/// Specifies alignment at the lower, middle, or upper area of the object.
/// </summary>
internal enum Alignment2 {

	/// <summary>
	/// Specifies alignment to the start of the container.
	/// </summary>
	Start,

	/// <summary>
	/// Specifies alignment to the end of the container.
	/// </summary>
	End,

	/// <summary>
	/// Specifies alignment to the center of the container.
	/// </summary>
	Center
}
