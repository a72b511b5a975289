/*
 * Numbers eight border edges: the four sides 0 to 3, then diagonals, Horizontal and Vertical.
 */
#nullable disable

enum BorderEdge : int
{
	Left = 0,

	Top = 1,

	Right = 2,

	Bottom = 3,

	DiagonalUp = 4,

	DiagonalDown = 5,

	Horizontal = 6,

	Vertical = 7,
}
