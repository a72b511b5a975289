/// <summary>
/// Specifies flags to describe aspects of a patch or vertex.
/// </summary>
internal enum ExtremaFlags {

	/// <summary>
	/// No flags.
	/// </summary>
	None,

	/// <summary>
	/// Open at start.
	/// </summary>
	OpenStart,

	/// <summary>
	/// Open at end.
	/// </summary>
	OpenEnd,

	/// <summary>
	/// Local maxima.
	/// </summary>
	LocalMax = 4,

	/// <summary>
	/// Local minima.
	/// </summary>
	LocalMin = 8
}
