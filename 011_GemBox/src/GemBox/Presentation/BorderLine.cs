/*
 * Eight line positions: four sides, two diagonals, then Horizontal and Vertical; Left is zero.
 */
namespace GemBox.Presentation;

enum BorderLine
{
	Left,
	Top,
	Right,
	Bottom,
	DiagonalUp,
	DiagonalDown,
	Horizontal,
	Vertical,
}
