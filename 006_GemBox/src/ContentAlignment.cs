/// <summary>
/// Nine anchor positions for placing content: the center, four edges and four corners.
/// </summary>
internal enum ContentAlignment
{
	Center,
	Top,
	Bottom,
	Left,
	Right,
	TopLeft,
	TopRight,
	BottomRight,
	BottomLeft
}
