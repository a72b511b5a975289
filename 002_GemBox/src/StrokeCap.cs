/// <summary>
/// Line end cap styles numbered 0 to 2, with Flat as the default.
/// </summary>
internal enum StrokeCap : int
{
	Flat = 0,
	Round = 1,
	Square = 2,
}
