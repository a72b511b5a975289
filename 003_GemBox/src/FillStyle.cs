/// <summary>Background draw mode.</summary>
internal enum FillStyle
{
	/// <summary>No color.</summary>
	None,
	/// <summary>Colors to top/bottom corners.</summary>
	Horizontal,
	/// <summary>Colors to left/right corners.</summary>
	Vertical,
	/// <summary>Colors diagonally opposite to corners.</summary>
	Gradient
}
