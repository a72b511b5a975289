using GemBox.Xml;

/// <summary>Specifies how a component of a plot area is removed (i.e., not plotted).</summary>
internal enum GradientFillInfo
{
	/// <summary>The plot area has both vertical and horizontal information for each category.</summary>
	[XEnum("none")]
	None,
	/// <summary>The plot area does not have horizontal information for each category.</summary>
	[XEnum("x")]
	Horizontal,
	/// <summary>The plot area does not have vertical information for each category.</summary>
	[XEnum("y")]
	Vertical,
	/// <summary>The plot area has no horizontal or vertical information for each category.</summary>
	[XEnum("xy")]
	Both
}
