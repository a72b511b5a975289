/// <summary>
/// Four fill rules with fixed values 0 to 3; EvenOdd is the zero default.
/// </summary>
internal enum FillRule3
{
	EvenOdd = 0,
	NonZero = 1,
	Positive = 2,
	Negative = 3,
}
