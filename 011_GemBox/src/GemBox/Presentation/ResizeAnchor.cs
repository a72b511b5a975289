/*
 * Nine anchor positions; Center is zero, so it is the default.
 */
namespace GemBox.Presentation;

enum ResizeAnchor
{
	Center,
	Top,
	Bottom,
	Left,
	Right,
	TopLeft,
	TopRight,
	BottomRight,
	BottomLeft,
}
