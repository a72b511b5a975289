/// <summary>
/// Specifies how to align objects.
/// </summary>
internal enum Alignment {

	/// <summary>
	/// Not defined.
	/// </summary>
	Undefined,

	/// <summary>
	/// Alignment on the left side of the container.
	/// </summary>
	Left,

	/// <summary>
	/// Alignment on the right side of the container.
	/// </summary>
	Right,

	/// <summary>
	/// Alignment in the middle of the container.
	/// </summary>
	Center,

	/// <summary>
	/// Alignment at the top of the container.
	/// </summary>
	Top,

	/// <summary>
	/// Alignment at the bottom of the container.
	/// </summary>
	Bottom,

	/// <summary>
	/// Alignment on the inside margin (left in Left-to-Right text, right in Right-to-Left).
	/// </summary>
	Inside,

	/// <summary>
	/// Alignment on the outside margin (right in Left-to-Right text, left in Right-to-Left).
	/// </summary>
	Outside
}
