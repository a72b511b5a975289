/// <summary>
/// Line join styles, with MiterClipped as a fourth choice after Miter, Bevel and Round.
/// </summary>
internal enum LineJoin3
{
	Miter = 0,
	Bevel = 1,
	Round = 2,
	MiterClipped = 3,
}
