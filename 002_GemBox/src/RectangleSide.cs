/// <summary>
/// The four rectangle sides in clockwise order, from Left at 0 to Bottom at 3.
/// </summary>
internal enum RectangleSide : int {
	Left = 0,
	Top = 1,
	Right = 2,
	Bottom = 3,
}
