/// <summary>
/// Rule for deciding the inside of self-intersecting paths: even-odd or nonzero winding.
/// </summary>
internal enum FillRule
{
	EvenOdd,
	Nonzero
}
