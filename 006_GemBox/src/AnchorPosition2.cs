/// <summary>Specifies the controls for position in a tab stop.</summary>
internal enum AnchorPosition2
{
	/// <summary>
	/// Tab position set to the beginning of the tabbed item.
	/// </summary>
	Start,
	/// <summary>
	/// Tab position set to the end of the tabbed item.
	/// </summary>
	End,
	/// <summary>
	/// Tab position set to the center of the tabbed item.
	/// </summary>
	Center
}
