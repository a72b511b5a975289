/// <summary>
/// Four sample kinds; Down is the zero default.
/// </summary>
internal enum WeightSample
{
	Down,
	Up,
	Corner,
	CornerDummy
}
