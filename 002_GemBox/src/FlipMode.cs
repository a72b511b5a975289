using GemBox.Xml;

/// <summary>
/// Specifies whether a sequence of tiles with unlike sizes or aspect ratios must line
/// up on the inside edges, the outside edges, or both.
/// </summary>
internal enum FlipMode {

	/// <summary>
	/// The XEnum string is the serialized form, so Both maps to xy.
	/// </summary>
	[XEnum("none")]
	None,

	[XEnum("x")]
	Horizontal,

	[XEnum("y")]
	Vertical,

	[XEnum("xy")]
	Both
}
