/// <summary>
/// Tab stop alignments with explicit values; Left is zero, so it is the default.
/// </summary>
internal enum TabAlignment
{
	Left = 0,
	Center = 1,
	Right = 2,
	Decimal = 3
}
