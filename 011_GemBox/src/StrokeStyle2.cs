/// <summary>
/// Fill rule choice: EvenOdd is zero and the default, and NonZero is one.
/// </summary>
internal enum StrokeStyle2
{
	EvenOdd = 0,
	NonZero = 1,
}
