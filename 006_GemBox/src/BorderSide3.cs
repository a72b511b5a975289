/// <summary>
/// Names eight border edges: four sides, two diagonals, and horizontal and vertical lines.
/// </summary>
internal enum BorderSide3
{
	Left,
	Top,
	Right,
	Bottom,
	DiagonalUp,
	DiagonalDown,
	Horizontal,
	Vertical
}
